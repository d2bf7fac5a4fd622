/*
 * Signal passing one array of FriendHelper objects; listeners receive the whole array in a single
 * dispatch.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxFriendsUpdatedSignal : Signal<FriendHelper[]>
    {
        public SmartFoxFriendsUpdatedSignal()
            : base()
        {
        }
    }
}
