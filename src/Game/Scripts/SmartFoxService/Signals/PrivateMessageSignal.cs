/*
 * Signal passing a SmartFox User and a PrivateChatMessageVO, so listeners get parsed message
 * styling along with the sender.
 */
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class PrivateMessageSignal : Signal<User, PrivateChatMessageVO>
    {
        public PrivateMessageSignal()
        {

        }
    }
}
