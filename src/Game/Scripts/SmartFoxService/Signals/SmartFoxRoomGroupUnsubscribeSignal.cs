/*
 * Signal passing a string and the BaseEvent to each listener, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxRoomGroupUnsubscribeSignal : Signal<string, BaseEvent>
    {
        public SmartFoxRoomGroupUnsubscribeSignal()
            : base()
        {
        }
    }
}
