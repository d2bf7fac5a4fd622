/*
 * Signal that hands a single string payload to each bound listener.
 */
namespace Assets.Game.Scripts.Signals
{
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class DestroyAlertViewWithIdSignal : Signal<string>
    {
    }
}
