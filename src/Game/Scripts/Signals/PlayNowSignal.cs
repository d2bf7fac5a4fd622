/*
 * Signal carrying one string argument to its listeners when dispatched.
 */
namespace Assets.Game.Scripts.Signals
{
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class PlayNowSignal : Signal<string>
    {
    }
}
