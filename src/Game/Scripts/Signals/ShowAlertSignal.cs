/*
 * Signal whose Dispatch hands one AlertVO to every bound listener or command.
 */
namespace Assets.Game.Scripts.Signals
{
    using Assets.Game.Scripts.Views.AlertViews;
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class ShowAlertSignal : Signal<AlertVO>
    {
    }
}
