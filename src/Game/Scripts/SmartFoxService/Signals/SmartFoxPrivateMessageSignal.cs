/*
 * Signal passing a User, a message string, an ISFSObject and the BaseEvent; PrivateChatMessageVO's
 * constructor takes the same first three.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxPrivateMessageSignal : Signal<User, string, ISFSObject, BaseEvent>
    {
        public SmartFoxPrivateMessageSignal()
            : base()
        {
        }
    }
}
