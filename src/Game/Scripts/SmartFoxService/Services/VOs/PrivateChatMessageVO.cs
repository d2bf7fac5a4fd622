/*
 * Wraps one private message with its sender, the sender's display name from UserHelper.ScreenName
 * and optional style strings. When data is null, Color, NickColor and FontType keep their
 * empty-string defaults. Otherwise they take whatever GetUtfString returns for color, nickColor
 * and fontType.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class PrivateChatMessageVO
    {
        public User User;
        public string Message = string.Empty;
        public string Name = string.Empty;

        public ISFSObject Data;
        public string Color = string.Empty;
        public string NickColor = string.Empty;
        public string FontType = string.Empty;

        public PrivateChatMessageVO(User user, string message, ISFSObject data = null)
        {
            User = user;
            Message = message;
            Data = data;
            Name = UserHelper.ScreenName(user);
            if (data != null)
            {
                Color = data.GetUtfString("color");
                NickColor = data.GetUtfString("nickColor");
                FontType = data.GetUtfString("fontType");
            }
        }
    }
}
