/*
 * Signal passing a User, a message string, an ISFSObject and the BaseEvent, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxAdminMessageSignal : Signal<User, string, ISFSObject, BaseEvent>
    {
        public SmartFoxAdminMessageSignal()
            : base()
        {
        }
    }
}
