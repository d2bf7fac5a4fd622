// The game server stand-in's social commands: profiles ($GUI, $VS), blocking ($BU), friends ($FR, $FFS, $SZL),
// the leaderboard ($TP), vibrations ($V) and system messages ($SM, pushed from the console or a test).
using System;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        // The chips one "$SZL" moves to a friend, once a day per friend.
        private const int FriendChips = 1000;

        private bool Blocks(string name, string other)
        {
            return UserRecords.TryGetValue(name, out var record) && record.GetSFSArray("blocked").Contains(other);
        }

        // As the client reads "blockType": 1 = name blocked other, 2 = other blocked name, 3 = both.
        private int BlockType(string name, string other)
        {
            return (Blocks(name, other) ? 1 : 0) + (Blocks(other, name) ? 2 : 0);
        }

        [Command("$GUI")]
        private void GetUserInfo(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var name = parameters.GetUtfString("userName");
            if (name == null || !UserRecords.TryGetValue(name, out var record)) return;
            var account = AccountOf(name);
            var reply = new SFSObject();
            reply.PutUtfString("userId", name);
            reply.PutUtfString("screenName", record.GetUtfString("screenName"));
            reply.PutUtfString("country", string.Empty);
            reply.PutInt("point", record.GetInt("point"));
            reply.PutInt("playedGames", record.GetInt("playedGames"));
            reply.PutInt("level", 1 + record.GetInt("playedGames") / 10);
            // Kept by the dealer in the user's record when it counts them; 0 otherwise.
            foreach (var key in new[] { "wonGames", "highestCanak", "canakCount" }) reply.PutInt(key, record.GetInt(key));
            reply.PutInt("friendsCount", account.Friends.Count);
            reply.PutBool("isFriend", account.Friends.Contains(user.Name));
            reply.PutInt("blockType", BlockType(user.Name, name));
            Send(user, "$GUI", reply);
        }

        [Command("$VS")]
        private void VipStatus(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var until = AccountOf(user.Name).VipUntil;
            var reply = new SFSObject();
            reply.PutBool("isVip", user.Variables.GetBool("isVIP"));
            reply.PutUtfString("fd", until > DateTime.UtcNow ? until.ToString("dd.MM.yyyy HH:mm") : string.Empty);
            Send(user, "$VS", reply);
        }

        // Makes the user VIP for the given days more (a test's own call: VIP is bought, and the store answers unpaid);
        // it ends at the first login after that.
        public void GrantVip(string name, int days)
        {
            lock (this)
            {
                if (!UserRecords.ContainsKey(name)) return;
                var account = AccountOf(name);
                account.VipUntil = (account.VipUntil > DateTime.UtcNow ? account.VipUntil : DateTime.UtcNow).AddDays(days);
                var variables = new SFSObject();
                variables.PutBool("isVIP", true);
                SetRecordVariables(name, variables);
            }
        }

        // Sets the user's played games (console "games NAME N"); from 30 on, the chat takes a non-VIP's lines.
        public void SetPlayedGames(string name, int games)
        {
            lock (this)
            {
                var variables = new SFSObject();
                variables.PutInt("playedGames", games);
                SetRecordVariables(name, variables);
            }
        }

        [Command("$BU")]
        private void BlockUser(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var other = parameters.GetUtfString("blockedId");
            if (other == null || other == user.Name || !UserRecords.ContainsKey(other)) return;
            var blocked = new SFSArray();
            foreach (string name in user.Variables.GetSFSArray("blocked"))
                if (name != other) blocked.AddUtfString(name);
            if (parameters.GetUtfString("status") == "add") blocked.AddUtfString(other);
            var variables = new SFSObject();
            variables.PutSFSArray("blocked", blocked);
            SetUserVariables(user, variables);
            foreach (var receiver in new[] { user, GetUserByName(other) })
            {
                if (receiver == null) continue;
                var reply = new SFSObject();
                reply.PutUtfString("blocker", user.Name);
                reply.PutUtfString("blocked", other);
                reply.PutInt("blockType", BlockType(receiver.Name, receiver == user ? other : user.Name));
                Send(receiver, "$BU", reply);
            }
        }

        // "request" + "add" asks the receiver (pushed to it), "request" + "remove" ends the friendship, "response"
        // accepts a pending request; both sides then get their new friends list ($FFS).
        [Command("$FR")]
        private void FriendRequest(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var other = parameters.GetUtfString("receiverId");
            if (other == null || other == user.Name || !UserRecords.ContainsKey(other)) return;
            var mine = AccountOf(user.Name);
            var theirs = AccountOf(other);
            var add = parameters.GetUtfString("type") == "add";
            if (parameters.GetUtfString("status") == "request" && add)
            {
                if (mine.Friends.Contains(other) || Blocks(other, user.Name)) return;
                theirs.Requests.Add(user.Name);
                var receiver = GetUserByName(other);
                if (receiver == null) return;
                var push = new SFSObject();
                push.PutUtfString("senderId", user.Name);
                push.PutUtfString("receiverId", other);
                Send(receiver, "$FR", push);
                return;
            }
            if (parameters.GetUtfString("status") == "request")
            {
                if (!mine.Friends.Remove(other)) return;
                theirs.Friends.Remove(user.Name);
            }
            else
            {
                if (!add || !mine.Requests.Remove(other)) return;
                mine.Friends.Add(other);
                theirs.Friends.Add(user.Name);
            }
            SendFriends(user);
            if (GetUserByName(other) != null) SendFriends(GetUserByName(other));
        }

        [Command("$FFS")]
        private void FriendsList(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            SendFriends(user);
        }

        private void SendFriends(ZoneUser user)
        {
            var reply = new SFSObject();
            var sent = AccountOf(user.Name).ChipsSent;
            foreach (var name in AccountOf(user.Name).Friends)
            {
                var record = UserRecords[name];
                var friend = new SFSObject();
                friend.PutUtfString("userId", name);
                friend.PutUtfString("name", record.GetUtfString("screenName"));
                friend.PutUtfString("photo", record.GetUtfString("photo"));
                friend.PutInt("point", record.GetInt("point"));
                friend.PutUtfString("gender", record.GetUtfString("Gender"));
                friend.PutUtfString("facebookId", string.Empty);
                // Minutes since the friend's last login.
                friend.PutInt("time", (int)(DateTime.UtcNow - AccountOf(name).LastLogin).TotalMinutes);
                friend.PutUtfString("lastLogin", AccountOf(name).LastLogin.ToString("dd.MM.yyyy HH:mm"));
                friend.PutBool("isSendZL", sent.TryGetValue(name, out var day) && day.Date == DateTime.UtcNow.Date);
                reply.PutSFSObject(name, friend);
            }
            Send(user, "$FFS", reply);
        }

        [Command("$TP")]
        private void TopPlayers(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var reply = new SFSObject();
            foreach (var pair in UserRecords.OrderByDescending(r => r.Value.GetInt("point")).Take(25))
            {
                var item = new SFSObject();
                item.PutUtfString("userId", pair.Key);
                item.PutUtfString("screenName", pair.Value.GetUtfString("screenName"));
                item.PutUtfString("gender", pair.Value.GetUtfString("Gender"));
                item.PutUtfString("photo", pair.Value.GetUtfString("photo"));
                item.PutInt("point", pair.Value.GetInt("point"));
                reply.PutSFSObject(pair.Key, item);
            }
            Send(user, "$TP", reply);
        }

        // Moves FriendChips from the user to a friend, once a day per friend, while the user has them.
        [Command("$SZL")]
        private void SendZL(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var other = parameters.GetUtfString("receiverId");
            var sent = AccountOf(user.Name).ChipsSent;
            if (other == null || !AccountOf(user.Name).Friends.Contains(other) || user.Variables.GetInt("point") < FriendChips
                || (sent.TryGetValue(other, out var day) && day.Date == DateTime.UtcNow.Date)) return;
            sent[other] = DateTime.UtcNow;
            GiveChips(user.Name, -FriendChips);
            GiveChips(other, FriendChips);
        }

        [Command("$V")]
        private void SendVibration(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var receiver = GetUserByName(parameters.GetUtfString("receiver") ?? string.Empty);
            if (receiver == null || Blocks(receiver.Name, user.Name)) return;
            var push = new SFSObject();
            push.PutUtfString("sender", user.Name);
            Send(receiver, "$V", push);
        }

        // Pushes "$SM" to every user: type null shows an alert, "chat" a system line in the table's chat.
        public void SystemMessage(string message, string type = null)
        {
            lock (this)
            {
                var push = new SFSObject();
                push.PutUtfString("message", message);
                if (type != null) push.PutUtfString("type", type);
                foreach (var user in Users) Send(user, "$SM", push);
            }
        }

        // A line typed on the stand-in's console: "sm TEXT", "sm chat TEXT", "games NAME N", "tm NAME TEXT".
        public void RunConsoleLine(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 2 && words[0] == "sm" && words[1] == "chat") SystemMessage(words[2], "chat");
            else if (words.Length > 1 && words[0] == "sm") SystemMessage(line.Trim().Substring(3));
            else if (words.Length == 3 && words[0] == "games" && int.TryParse(words[2], out var games)) SetPlayedGames(words[1], games);
            else if (words.Length == 3 && words[0] == "tm") PostTopMessage(words[1], words[2]);
            else Console.Error.WriteLine("GameServer: console lines are: sm TEXT | sm chat TEXT | games NAME N | tm NAME TEXT");
        }
    }
}
