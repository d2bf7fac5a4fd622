/*
 * Provides extension methods that read a game room's server variables as typed values, with a
 * fixed fallback when the room or the variable is absent. Settings and Seat wrap SFSObject-valued
 * variables in GameRoomSettingsHelper and GameRoomSeatHelper, and they build a new wrapper on
 * every call.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using System.Text.RegularExpressions;


namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

    public static class GameRoomHelper {

        private const string SETTINGS = "settings";
        private const string CANAK_KIRMA_POINT = "CKP";
        private const string PLAYER_TO_SHARE_CARD_ID = "playerToShareCardId";
        private const string ROOM_OWNER_SLOT_ID = "rosi";
        private const string SLOT2 = "slot2";
        private const string SLOT1 = "slot1";
        private const string SLOT3 = "slot3";
        private const string SLOT4 = "slot4";
        private const string GAME_STARTED = "$GS";

        public static GameRoomSettingsHelper Settings(this Room room) {
            // A null room or a missing "settings" variable gives null, so callers must check
            // before reading settings.
            return room == null || room.GetVariable(SETTINGS) == null ? null : new GameRoomSettingsHelper(room.GetVariable(SETTINGS).GetSFSObjectValue());
        }

        /// <summary>
        /// Deletes letters from the room name and parses what is left. "Room12" becomes "12", then
        /// "012" = 12, and the prepended "0" turns a name without digits into 0. The name is
        /// expected to hold only letters and digits, because int.Parse throws FormatException on
        /// anything else.
        /// </summary>
        public static int No(this Room room) {
            if (room == null) return 0;
            Regex alpha = new Regex("[A-Z]", RegexOptions.IgnoreCase);
            string digits = alpha.Replace(room.Name, string.Empty);
            return int.Parse("0"+digits);
        }

        public static int Canak(this Room room) {
            return room == null || room.GetVariable(CANAK_KIRMA_POINT) == null ? 0 : room.GetVariable(CANAK_KIRMA_POINT).GetIntValue();
		}

        public static int PlayerToShareCardId(this Room room) {
            return room == null || room.GetVariable(PLAYER_TO_SHARE_CARD_ID) == null ? 0 : room.GetVariable(PLAYER_TO_SHARE_CARD_ID).GetIntValue();
        }

        /// <summary>
        /// Falls back to slot 1 when the room or the variable is missing.
        /// </summary>
        public static int OwnerSlot(this Room room) {
            return room == null || room.GetVariable(ROOM_OWNER_SLOT_ID) == null ? 1 : room.GetVariable(ROOM_OWNER_SLOT_ID).GetIntValue();
        }

        /// <summary>
        /// Indices 2 to 4 pick their own slot variable; any other value, including 0 or 5, falls
        /// back to "slot1". Returns null when the room or that variable is missing.
        /// </summary>
        public static GameRoomSeatHelper Seat(this Room room, int index = 1) {
            if (room == null) return null;
            string key = SLOT1;
            switch (index) {
                case 2:
                    key = SLOT2;
                    break;
                case 3:
                    key = SLOT3;
                    break;
                case 4:
                    key = SLOT4;
                    break;
            }
            if (room.GetVariable(key) == null) return null;
            return new GameRoomSeatHelper(room, room.GetVariable(key).GetSFSObjectValue());
        }

        /// <summary>
        /// Counts the "slot" room variables that hold a user name: every seat carries its variable,
        /// an empty one without a user. Unlike the other helpers this does not accept a null room.
        /// </summary>
        public static int TakenSeatCount(this Room room) {
            int count = 0;
            foreach (RoomVariable roomVariable in room.GetVariables()) {
                // The prefix test is case-sensitive, and every matching variable must hold an
                // SFSObject value.
                if (roomVariable.Name.StartsWith("slot") && !string.IsNullOrEmpty(roomVariable.GetSFSObjectValue().GetUtfString("userName"))) count++;
            }
            return count;
        }

        public static bool IsStarted(this Room room) {
            return room != null && room.GetVariable(GAME_STARTED) != null && room.GetVariable(GAME_STARTED).GetBoolValue();
        }

    }

}
