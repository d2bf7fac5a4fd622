/*
 * Gives a read view over one friend record held in the public Data field. Each property reads one
 * key on demand and yields null, 0 or false while Data is null. IsSendZL is the only value that
 * can be written, and it writes into Data itself.
 */
using Sfs2X.Entities.Data;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

	internal class FriendHelper : IBasicProfileInfo {

        private const string USER_ID = "userId";
		private const string PHOTO = "photo";
		private const string GENDER = "gender";
		private const string FACEBOOK_ID = "facebookId";
		private const string POINT = "point";
		private const string NAME = "name";
	    private const string TIME = "time";
	    private const string LAST_LOGIN = "lastLogin";
        private const string STATUS = "status";
        private const string IS_SEND_ZL = "isSendZL";

		public ISFSObject Data;

        public string Id { get {
            return Data == null ? null : Data.GetUtfString(USER_ID);
        } }

        public string FacebookId { get {
			return Data == null ? null : Data.GetUtfString(FACEBOOK_ID);
		} }

	    public string ScreenName { get {
            return Data == null ? null : Data.GetUtfString(NAME);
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

	    public int Time { get {
	        return Data == null ? 0 : Data.GetInt(TIME);
	    } }

	    public string LastLogin { get {
	        return Data == null ? null : Data.GetUtfString(LAST_LOGIN);
		} }

	    /// <summary>
	    /// Writing changes the wrapped ISFSObject, so every holder of the same Data sees it; with
	    /// Data null the value is dropped and the getter keeps returning false.
	    /// </summary>
	    public bool IsSendZL { set {
            if (Data == null) return;
	        Data.PutBool(IS_SEND_ZL, value);
	    } get {
            return Data != null && Data.GetBool(IS_SEND_ZL);
	    } }

	    /// <summary>
	    /// Leaves out FacebookId, Time, LastLogin and IsSendZL.
	    /// </summary>
	    public override string ToString() {
			return "FriendHelper { Id:" + Id + ", ScreenName:" + ScreenName + ", Points:" + Points + ", Gender:" + Gender + ", Photo:" + Photo + " }";
		}

	}

}
