/*
 * Signal carrying an int and an IngamePlayerPosition to its listeners.
 */
using Assets.Game.Scripts.IngameService.Models.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.Signals.API
{
    internal class IngameActiveSlotChangedSignal : Signal<int, IngamePlayerPosition>
    {
    }
}
