/*
 * Signal passing a single string to its listeners on Dispatch.
 */
namespace Assets.Game.Scripts.Signals
{
    using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class SwitchToUsersChatPanelSignal : Signal<string>
    {
    }
}
