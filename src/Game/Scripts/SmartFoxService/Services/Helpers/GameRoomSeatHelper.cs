/*
 * Wraps one seat's SFSObject from a room slot variable together with its room, reading fields on
 * demand and giving null, 0 or false when the object is null. GetAsUser turns the seat into a
 * standalone SFSUser.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

    public class GameRoomSeatHelper {

        private const string ID = "slotId";
        private const string USERNAME = "userName";
        private const string GENDER = "Gender";
        private const string POINTS = "point";
        private const string IS_PAUSED = "ispause";

        public GameRoomSeatHelper(Room room, ISFSObject obj) {
            this.Room = room;
            this.Object = obj;
        }

        public Room Room { get; private set; }

        public ISFSObject Object { get; private set; }

        public int Id { get {
            return Object == null ? 0 : Object.GetInt(ID);
        } }

        public string UserId { get {
            return Object == null ? null : Object.GetUtfString(USERNAME);
        } }

        public string Gender { get {
            return Object == null ? null : Object.GetUtfString(GENDER);
        } }

        public int Points { get {
            return Object == null ? 0 : Object.GetInt(POINTS);
        } }

        public bool IsPaused { get {
            return Object != null && Object.GetBool(IS_PAUSED);
        } }

        /// <summary>
        /// Builds a new SFSUser with id 0 and the seat's user name, separate from the room's user
        /// list. It copies gender under "Gender", the user name again as "screenName", and points
        /// under "point".
        /// </summary>
        public SFSUser GetAsUser() {
            SFSUser user = new SFSUser(0, UserId, false);
            user.SetVariable(new SFSUserVariable(GENDER, Gender, VariableType.STRING));
            user.SetVariable(new SFSUserVariable("screenName", UserId, VariableType.STRING));
            user.SetVariable(new SFSUserVariable(POINTS, Points, VariableType.INT));
            return user;
        }
		
    }

}
