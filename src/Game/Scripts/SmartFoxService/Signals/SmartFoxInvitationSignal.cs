/*
 * Signal passing a SmartFox Invitation and the BaseEvent to each listener added to it.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities.Invitation;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxInvitationSignal : Signal<Invitation, BaseEvent>
    {
        public SmartFoxInvitationSignal()
            : base()
        {

        }
    }
}
