/*
 * Signal passing a string, an array of Room objects and the BaseEvent to each listener.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxRoomGroupSubscribeSignal : Signal<string, Room[], BaseEvent>
    {
        public SmartFoxRoomGroupSubscribeSignal()
            : base()
        {
        }
    }
}
