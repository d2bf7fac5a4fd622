/*
 * Extension methods that turn a SmartFox user's variables into typed values, so that callers write
 * user.Points() instead of looking up variable names. Each method reads one key below with
 * GetVariable and then calls the typed getter that matches. ScreenName is the only method that
 * accepts a null user.
 */
using Sfs2X.Entities;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

    /// <summary>
    /// Reads the user variables the server sets on every user; a missing variable gives the
    /// default (null, 0 or false).
    /// </summary>
    internal static class UserHelper {

        /// <summary>
        /// The keys must match the server's variable names exactly, including case; Gender starts
        /// with a capital letter, unlike the others.
        /// </summary>
        private const string SCREEN_NAME = "screenName";
        private const string POINTS = "point";
        private const string PHOTO = "photo";
        private const string GENDER = "Gender";
        private const string IS_VIP = "isVIP";
        private const string PLAYED_GAMES = "playedGames";
        private const string ROOM_NO = "roomNo";
        private const string CHAT_ROOM_SILENCED = "chatRoomSilenced";
        private const string CHAT_ALL_SILENCED = "chatAllSilenced";
        /// <summary>
        /// The names of the users this user has blocked.
        /// </summary>
        private const string BLOCKED = "blocked";

        public static string ScreenName(this User user) {
            // Because of the null-conditional operator, ScreenName of a null user returns null;
            // the other methods call GetVariable on user directly, so a null user makes them throw
            // a NullReferenceException.
            var variable = user?.GetVariable(SCREEN_NAME);
            return variable == null ? null : variable.GetStringValue();
        }

        public static int Points(this User user) {
            var variable = user.GetVariable(POINTS);
            return variable == null ? 0 : variable.GetIntValue();
        }

        public static string Photo(this User user) {
            var variable = user.GetVariable(PHOTO);
            return variable == null ? null : variable.GetStringValue();
        }

        public static string Gender(this User user) {
            var variable = user.GetVariable(GENDER);
            return variable == null ? null : variable.GetStringValue();
        }

        public static bool IsVIP(this User user) {
            var variable = user.GetVariable(IS_VIP);
            // The && short-circuits, so GetBoolValue is called only when the variable exists.
            return variable != null && variable.GetBoolValue();
        }

        public static int PlayedGames(this User user) {
            var variable = user.GetVariable(PLAYED_GAMES);
            return variable == null ? 0 : variable.GetIntValue();
        }

        /// <summary>
        /// The number of the table the user sits at; 0 when at none.
        /// </summary>
        public static int RoomNo(this User user) {
            var variable = user.GetVariable(ROOM_NO);
            return variable == null ? 0 : variable.GetIntValue();
        }

        public static bool IsChatRoomSilenced(this User user) {
            var variable = user.GetVariable(CHAT_ROOM_SILENCED);
            return variable != null && variable.GetBoolValue();
        }

        public static bool IsChatAllSilenced(this User user) {
            var variable = user.GetVariable(CHAT_ALL_SILENCED);
            return variable != null && variable.GetBoolValue();
        }

        /// <summary>
        /// Whether user has blocked other.
        /// </summary>
        public static bool IsBlocked(this User user, User other) {
            // Compares by other.Name, the user's login name, not its screen name.
            return user.IsBlocked(other.Name);
        }

        public static bool IsBlocked(this User user, string otherName) {
            var variable = user.GetVariable(BLOCKED);
            // Only user's own list is searched; to learn whether other has blocked user, call
            // other.IsBlocked(user).
            return variable != null && variable.GetSFSArrayValue().Contains(otherName);
        }

    }

}
