/*
 * Signal delivering one string payload to every bound listener.
 */
namespace Assets.Game.Scripts.Signals
{
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class SystemMessageToChatSignal : Signal<string>
    {
    }
}
