/*
 * Builds a profile from the ISFSObject of a GetUserInfo reply, reading each field under its key
 * constant. The constructor assigns every field unconditionally, so initializer defaults such as
 * Level 1 are replaced by whatever the object returns. IsBlocked and IsBlockedMe turn the
 * BlockType code into block direction.
 */
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class UserProfileVO
    {
        private const string COUNTRY = "country";
        private const string WON_GAMES = "wonGames";
        private const string LEVEL = "level";
        private const string BLOCK_TYPE = "blockType";
        private const string FRIENDS_COUNT = "friendsCount";
        private const string SCREEN_NAME = "screenName";
        private const string USER_ID = "userId";

        private const string POINT = "point";
        private const string HIGHEST_CANAK = "highestCanak";
        private const string CANAK_COUNT = "canakCount";
        private const string PLAYED_GAMES = "playedGames";
        private const string IS_FRIEND = "isFriend";

        public string Country = string.Empty;
        public int WonGames;
        public int Level = 1;
        public int BlockType;
        public int FriendsCount;
        public string ScreenName = string.Empty;
        public string UserId = string.Empty;

        public int Point;
        public int HighestCanak;
        public int CanakCount;
        public int PlayedGames;
        public bool IsFriend;

        public UserProfileVO(ISFSObject obj)
        {
            Country = obj.GetUtfString(COUNTRY);
            WonGames = obj.GetInt(WON_GAMES);
            Level = obj.GetInt(LEVEL);
            BlockType = obj.GetInt(BLOCK_TYPE);
            FriendsCount = obj.GetInt(FRIENDS_COUNT);
            ScreenName = obj.GetUtfString(SCREEN_NAME);
            // UserProfileService matches waiting promises by this value and ignores the reply when
            // it is null or empty.
            UserId = obj.GetUtfString(USER_ID);
            Point = obj.GetInt(POINT);
            HighestCanak = obj.GetInt(HIGHEST_CANAK);
            CanakCount = obj.GetInt(CANAK_COUNT);
            PlayedGames = obj.GetInt(PLAYED_GAMES);
            IsFriend = obj.GetBool(IS_FRIEND);
        }

        public bool IsBlocked
        {
            get
            {
                // Codes 1 and 3 count as blocked, and 2 counts only as IsBlockedMe; 0 and other
                // values set neither. Example: BlockType 3 gives IsBlocked true, IsBlockedMe
                // false.
                return BlockType == 1 || BlockType == 3;
            }
        }

        public bool IsBlockedMe
        {
            get
            {
                return BlockType == 2;
            }
        }
    }
}
