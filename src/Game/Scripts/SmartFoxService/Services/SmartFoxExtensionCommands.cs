/*
 * Collects the command names for SmartFox extension requests, plus a game state enum.
 * UserProfileService sends ExtensionRequest objects built with these constants. It also uses them
 * as case labels when matching incoming extension responses, so each value has to equal the
 * command string the server sends and expects.
 */
namespace Assets.Game.Scripts.SmartFoxService.Services
{
    class SmartFoxExtensionCommands
    {
        /// <summary>
        /// Members have no explicit values, so they number 0 through 7 in declaration order;
        /// inserting or reordering members shifts every later value.
        /// </summary>
        public enum SmartFoxGameState
        {
            NotStarted,
            Paused,
            Playing,
            Finished,
            CardDeal,
            TurnEnded,
            Started,
            Stopped,

        }

        /// <summary>
        /// These are const rather than static readonly because switch statements need compile-time
        /// constants for their case labels.
        /// </summary>
        public const string StartGameTimer = "$SGT";
        public const string GamePauseOrPlay = "$GP";
        public const string StartGame = "$SG";
        public const string GameFinished = "$GF";
        public const string GroupList =  "$GL";
        public const string RoomList = "$RL";
        public const string CreateGameRoom = "$CGR";
        public const string JoinRoom = "$JR";
        public const string PlayNow = "$PN";
        public const string SpectatorToPlayer = "$STP";
        public const string KickUserFromGame = "$KUFG";
        public const string SetUserSettings = "$SUS";
        /// <summary>
        /// Sent by UserProfileService.Get with a userName field; the reply must come back under
        /// this same command and carry a userId.
        /// </summary>
        public const string GetUserInfo = "$GUI";
        public const string KickUser = "$KU";
        public const string SendEmail = "$S";
        public const string UserSilence = "$US";
        public const string SendVibration = "$V";
        public const string FacebookFriendsStatus = "$FFS";
        public const string TopPlayers = "$TP";
        /// <summary>
        /// Shared by friend requests and acceptances; the payload's status field tells them apart.
        /// </summary>
        public const string FriendRequest = "$FR";
        /// <summary>
        /// Used both for outgoing block requests and for the incoming block notification that
        /// UserProfileService turns into a UserBlocked dispatch.
        /// </summary>
        public const string BlockUser = "$BU";
        public const string SendZL = "$SZL";
        public const string BuyProduct = "$BP";
        public const string MobileBuyProduct = "$MBP";
        public const string ConnectionTest = "$CT";
        public const string GameBonus = "$GB";
        public const string ClearGroupChat = "$CGC";
        public const string SetUserPoint = "$SUP";
        public const string KickUserFromSystem = "$KUFS";
        public const string BanUserFromSystem = "$BUFS";
        public const string EnableGroupChat = "$EGC";
        public const string SetUserPrivilegeLevel = "$SUPL";
        public const string OfflineBanUserCheck = "$OBC";
        public const string VipStatus = "$VS";
        public const string SendBreakCanakMsg = "$SCG";
        public const string KickAllUsers = "$KAU";
        public const string RoomToRemove = "$RTR";
        public const string SystemMessage = "$SM";
        public const string DailyBonus = "$DB";
        public const string RoomSubscribeFailed = "$RSF";
        public const string StartWithBots = "$SWR";
        public const string StartWithDummies = "$SWD";
        public const string Message = "message";
        public const string GetTopMessages = "$GTM";
        public const string PostTopMessages = "$PTM";
        public const string ShowTopMessages = "$STM";
        public const string VerifyTopMessages = "$VTM";
        public const string SendGiftToUser = "$SGTU";
        public const string UserFlashBan = "$UFB";
        public const string UpdateUserScore = "$UUS";
        public const string AdminGetUserDetails = "$GUCS";
        public const string AdminUpdatePrivilegeLevel = "$GOP";
        public const string AdminBulkUnban = "$RBU";
        public const string AdminListUsersWithSameIP = "$SIU";
        public const string AdminListUsersWithSameName = "$LSU";
    }
}
