/*
 * Signal carrying one bool flag to its listeners.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.Signals.API
{
    internal class PauseGameSignal : Signal<bool>
    {
    }
}
