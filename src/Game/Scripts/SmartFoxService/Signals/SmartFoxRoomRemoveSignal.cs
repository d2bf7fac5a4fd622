/*
 * Signal passing a SmartFox Room and the BaseEvent to each listener, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxRoomRemoveSignal : Signal<Room, BaseEvent>
    {
        public SmartFoxRoomRemoveSignal()
            : base()
        {

        }
    }
}
