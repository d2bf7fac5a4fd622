/*
 * Signal with no payload; Dispatch only triggers whatever is bound to it.
 */
namespace Assets.Game.Scripts.Signals
{
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class OpenIngameChatPanelSignal : Signal
    {
    }
}
