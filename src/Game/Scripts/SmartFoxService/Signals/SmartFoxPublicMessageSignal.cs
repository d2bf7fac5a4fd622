/*
 * Signal passing a Room, a User, a message string and the BaseEvent to each listener.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxPublicMessageSignal : Signal<Room, User, string, BaseEvent>
    {
        public SmartFoxPublicMessageSignal()
            : base()
        {
        }
    }
}
