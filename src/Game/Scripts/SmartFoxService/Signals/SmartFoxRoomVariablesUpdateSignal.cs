/*
 * Signal passing a Room, an array of strings and the BaseEvent to each listener, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxRoomVariablesUpdateSignal : Signal<Room, string[], BaseEvent>
    {
        public SmartFoxRoomVariablesUpdateSignal()
            : base()
        {
        }
    }
}
