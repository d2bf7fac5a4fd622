/*
 * Gives typed read access to a room's settings object, one key per property, with 0 or false when
 * the object is null. The general chat, spectator chat, open hand, invitation-only and robot flags
 * live in a nested "boolArr" object instead of at the top level.
 */
using Sfs2X.Entities.Data;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

    public class GameRoomSettingsHelper {

        private const string TYPE = "type";
        private const string TABLE_POINT = "point";
        private const string TIMER = "timer";
        private const string GAME_WINNING_SCORE = "gs";
        private const string OPTIONAL_PARAMS = "boolArr";
        private const string SPECTATOR_COUNT = "sc";
        private const string IS_SPECTATOR = "isSpectator";
        private const string IS_CANAK = "isCanak";
        private const string GENERAL_CHAT = "cb1";
        private const string SPECTATOR_CHAT = "cb2";
        private const string HAND_OPEN_TO_SPECTATOR = "cb3";
        private const string ONLY_WITH_INVITATION = "cb4";
        private const string ROBOT_ACTIVE = "cb5";

        public GameRoomSettingsHelper(ISFSObject obj) {
            this.Object = obj;
        }

        public ISFSObject Object { get; private set; }

        public int Type { get {
            return Object == null ? 0 : Object.GetInt(TYPE);
        } }

        public int Points { get {
            return Object == null ? 0 : Object.GetInt(TABLE_POINT);
        } }

        public int Timer { get {
            return Object == null ? 0 : Object.GetInt(TIMER);
        } }

        public int Score { get {
            return Object == null ? 0 : Object.GetInt(GAME_WINNING_SCORE);
        } }

        public int SpectatorCount { get {
            return Object == null ? 0 : Object.GetInt(SPECTATOR_COUNT);
        } }

        public bool HasCanak { get {
            return Object != null && Object.GetBool(IS_CANAK);
        } }

        public bool SpectatorsEnabled { get {
            return Object != null && Object.GetBool(IS_SPECTATOR);
        } }

        /// <summary>
        /// This and the four flag getters below read from GetSFSObject("boolArr") directly, so a
        /// non-null settings object is expected to carry that nested object.
        /// </summary>
        public bool GeneralChat { get {
            return Object != null && Object.GetSFSObject(OPTIONAL_PARAMS).GetBool(GENERAL_CHAT);
        } }

        public bool SpectatorChat { get {
            return Object != null && Object.GetSFSObject(OPTIONAL_PARAMS).GetBool(SPECTATOR_CHAT);
        } }

        public bool HandOpenToSpectators { get {
            return Object != null && Object.GetSFSObject(OPTIONAL_PARAMS).GetBool(HAND_OPEN_TO_SPECTATOR);
        } }

        public bool InvitationOnly { get {
            return Object != null && Object.GetSFSObject(OPTIONAL_PARAMS).GetBool(ONLY_WITH_INVITATION);
        } }

        public bool BotsActive { get {
            return Object != null && Object.GetSFSObject(OPTIONAL_PARAMS).GetBool(ROBOT_ACTIVE);
        } }

    }

}
