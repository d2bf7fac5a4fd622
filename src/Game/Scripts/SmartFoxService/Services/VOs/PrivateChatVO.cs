/*
 * Groups a user with an id, name and picture name and a list of PrivateChatMessageVO entries that
 * starts empty.
 */
using System.Collections.Generic;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class PrivateChatVO
    {
        public User User;
        public string Id = string.Empty;
        public string Name = string.Empty;
        public string PictureName = string.Empty;

        public List<PrivateChatMessageVO> Messages = new List<PrivateChatMessageVO>();
    }
}
