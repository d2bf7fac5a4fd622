/*
 * Signal carrying a single string to its listeners.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.Signals
{
    internal class CloseUsersChatPanelSignal : Signal<string>
    {
    }
}
