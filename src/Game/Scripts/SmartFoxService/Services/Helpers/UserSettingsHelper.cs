/*
 * Typed accessors over the SFSObject held in a user's settings variable. The constructor reads the
 * variable once and keeps its object in Data. Each property then reads or writes one key of that
 * object. Setters need a non-null Data, so for a user without settings a caller must assign a new
 * object to Data before setting anything.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

    /// <summary>
    /// Wraps a user's settings object, read from the "settings" user variable. Getters return
    /// defaults while Data is null; setters change Data, which "$SUS" sends back whole.
    /// </summary>
    internal class UserSettingsHelper {

        /// <summary>
        /// SETTINGS names the user variable; the other constants are keys inside its object and
        /// must match the names the server stores.
        /// </summary>
        private const string SETTINGS = "settings";
        private const string COLOR = "color";
        private const string NICK_COLOR = "nickColor";
        private const string FONT = "font";
        private const string INVITATION = "invitation";
        private const string PRIVATE_CHAT = "privateChat";
        private const string SOUND = "sound";
        private const string CHAT_BALOONS = "chatBaloons";
        private const string VISIBLE = "isVisible";

        public UserSettingsHelper(User user) {
            var variable = user.GetVariable(SETTINGS);
            // A missing settings variable leaves Data null, not an empty object.
            this.Data = variable == null ? null : variable.GetSFSObjectValue();
        }

        /// <summary>
        /// The public setter lets a caller replace the whole object, for example with a new
        /// SFSObject for a user who has no settings yet.
        /// </summary>
        public ISFSObject Data { get; set; }

        public string Color {
            get { return Data == null ? null : Data.GetUtfString(COLOR); }
            set { Data.PutUtfString(COLOR, value); }
        }

        public string NickColor {
            get { return Data == null ? null : Data.GetUtfString(NICK_COLOR); }
            set { Data.PutUtfString(NICK_COLOR, value); }
        }

        public string Font {
            get { return Data == null ? null : Data.GetUtfString(FONT); }
            set { Data.PutUtfString(FONT, value); }
        }

        /// <summary>
        /// The int settings are 1 for on and 0 for off.
        /// </summary>
        public int Invitation {
            get { return Data == null ? 0 : Data.GetInt(INVITATION); }
            // Put replaces any earlier value for the key, so setting Invitation to 1 and then 0
            // leaves 0 in Data.
            set { Data.PutInt(INVITATION, value); }
        }

        public int PrivateChat {
            get { return Data == null ? 0 : Data.GetInt(PRIVATE_CHAT); }
            set { Data.PutInt(PRIVATE_CHAT, value); }
        }

        public int Sound {
            get { return Data == null ? 0 : Data.GetInt(SOUND); }
            set { Data.PutInt(SOUND, value); }
        }

        public int ChatBaloons {
            get { return Data == null ? 0 : Data.GetInt(CHAT_BALOONS); }
            set { Data.PutInt(CHAT_BALOONS, value); }
        }

        public int Visible {
            get { return Data == null ? 0 : Data.GetInt(VISIBLE); }
            set { Data.PutInt(VISIBLE, value); }
        }

    }

}
