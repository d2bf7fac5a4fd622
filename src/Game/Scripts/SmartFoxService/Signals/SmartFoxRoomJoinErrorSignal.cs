/*
 * Signal passing a short, a message string and the BaseEvent to each listener.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxRoomJoinErrorSignal : Signal<short, string, BaseEvent>
    {
        public SmartFoxRoomJoinErrorSignal()
            : base()
        {
        }
    }
}
