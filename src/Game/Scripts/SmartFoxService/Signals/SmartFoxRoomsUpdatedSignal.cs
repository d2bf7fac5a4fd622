/*
 * Signal passing an array of RoomVO objects, whose CompareTo puts seriSalon rooms first when
 * sorted.
 */
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxRoomsUpdatedSignal : Signal<RoomVO[]>
    {
        public SmartFoxRoomsUpdatedSignal()
            : base()
        {
        }
    }
}
