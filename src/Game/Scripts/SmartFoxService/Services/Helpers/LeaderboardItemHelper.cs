/*
 * Gives a read view over one leaderboard entry held in the public Data field, reading each value
 * on demand and giving null or 0 while Data is null. It exposes the same profile fields as
 * FriendHelper, but takes the name from "screenName" instead of "name".
 */
using Sfs2X.Entities.Data;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

	internal class LeaderboardItemHelper : IBasicProfileInfo {

        private const string USER_ID = "userId";
		private const string SCREEN_NAME = "screenName";
		private const string GENDER = "gender";
		private const string PHOTO = "photo";
		private const string POINT = "point";

		public ISFSObject Data;

        public string Id { get {
            return Data == null ? null : Data.GetUtfString(USER_ID);
        } }

	    public string ScreenName { get {
            return Data == null ? null : Data.GetUtfString(SCREEN_NAME);
	    } }

	    public string Gender { get {
            return Data == null ? null : Data.GetUtfString(GENDER);
        } }

        public string Photo { get {
            return Data == null ? null : Data.GetUtfString(PHOTO);
        } }

	    public int Points { get {
            return Data == null ? 0 : Data.GetInt(POINT);
        } }

	    public override string ToString() {
			return "LeaderboardItemHelper { Id:" + Id + ", ScreenName:" + ScreenName + ", Points:" + Points + ", Gender:" + Gender + ", Photo:" + Photo + " }";
		}

	}

}
