/*
 * Signal carrying a single SmartFox User; listeners added to it receive only that user.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class FriendRequestSignal : Signal<User>
    {
        public FriendRequestSignal()
        {
        }
    }
}
