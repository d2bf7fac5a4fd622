// The game server stand-in's moderation: bans checked at login, the admin panel's commands ($LSU, $SIU, $GUCS, $GOP,
// $CGC, $EGC, $RBU, $GTM, $VTM) and the profile panel's ($KUFS, $US, $BUFS, $SUP). Who may do what follows the
// client's PrivilegeCapabilities: 3 = root, 4..8 = operators of level id - 3.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        private class BanRecord
        {
            public string Admin, Reason;
            public DateTime Until;
        }

        // IP -> its ban; the marquee ("top") messages {id, un, m, d, v}.
        private readonly Dictionary<string, BanRecord> _ipBans = new Dictionary<string, BanRecord>();
        private readonly List<SFSObject> _topMessages = new List<SFSObject>();

        private static string Now() { return DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm"); }

        private static bool Active(BanRecord ban) { return ban != null && ban.Until > DateTime.UtcNow; }

        // Called by Login: the refusal of a banned user or IP (roots pass an IP ban), else null after noting the login.
        private string Admit(Session session, string name)
        {
            var account = AccountOf(name);
            _ipBans.TryGetValue(session.Ip, out var ipBan);
            var ban = Active(account.Ban) ? account.Ban : Active(ipBan) && Privilege(name) != 3 ? ipBan : null;
            if (ban != null) return "Banned until " + ban.Until.ToString("dd.MM.yyyy HH:mm") + ": " + ban.Reason;
            account.Ip = session.Ip;
            account.LastLogin = DateTime.UtcNow;
            if (account.VipUntil != default && account.VipUntil <= DateTime.UtcNow && UserRecords.TryGetValue(name, out var record))
                record.PutBool("isVIP", false);
            return null;
        }

        // The privilege id a user logs in with: the last "$GOP" for it, else root/operator from the command line.
        private int Privilege(string name)
        {
            return AccountOf(name).PrivilegeId ?? (name == _root ? 3 : name == _operator ? 8 : 0);
        }

        private int PrivilegeOf(string name)
        {
            var user = GetUserByName(name);
            return user != null ? user.PrivilegeId : Privilege(name);
        }

        private static bool IsOp(ZoneUser user) { return user.PrivilegeId >= 3 && user.PrivilegeId <= 8; }

        // The admin panel opens for roots and operators above level 1.
        private static bool IsAdmin(ZoneUser user) { return user.PrivilegeId == 3 || user.PrivilegeId >= 5 && user.PrivilegeId <= 8; }

        // Roots are never targets; roots act on anyone else, others only on lower levels (CanModifyUser).
        private bool MayModify(ZoneUser user, string name)
        {
            var target = PrivilegeOf(name);
            return IsOp(user) && UserRecords.ContainsKey(name) && target != 3 && (user.PrivilegeId == 3 || Math.Max(0, target - 3) < user.PrivilegeId - 3);
        }

        private void Kick(ZoneUser user)
        {
            Send(user, "$KUFS", new SFSObject());
        }

        [Command("$KUFS")]
        private void KickUserFromSystem(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var target = GetUserByName(parameters.GetUtfString("userName") ?? string.Empty);
            if (target != null && MayModify(user, target.Name)) Kick(target);
        }

        [Command("$US")]
        private void UserSilence(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var name = parameters.GetUtfString("userName") ?? string.Empty;
            if (!MayModify(user, name)) return;
            var type = parameters.GetInt("type");
            var variables = new SFSObject();
            if (type != 2) variables.PutBool("chatRoomSilenced", type == 1);
            if (type != 1) variables.PutBool("chatAllSilenced", type == 2);
            SetRecordVariables(name, variables);
        }

        // A duration in minutes bans the user (or its last IP), 0 lifts that ban; the banned users online are kicked.
        [Command("$BUFS")]
        private void BanUserFromSystem(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var name = parameters.GetUtfString("userName") ?? string.Empty;
            if (!MayModify(user, name)) return;
            var account = AccountOf(name);
            var minutes = parameters.GetInt("duration");
            var ban = minutes > 0 ? new BanRecord { Admin = user.Name, Reason = parameters.GetUtfString("reason"), Until = DateTime.UtcNow.AddMinutes(minutes) } : null;
            if (!parameters.GetBool("ip")) account.Ban = ban;
            else if (ban != null) _ipBans[account.Ip] = ban;
            else _ipBans.Remove(account.Ip);
            var entry = new SFSObject();
            entry.PutBool("isBan", ban != null);
            entry.PutUtfString("name", user.Name);
            entry.PutUtfString("date", Now());
            account.BanList.AddSFSObject(entry);
            if (ban == null) return;
            foreach (var other in Users.ToArray())
                if (other.Name == name || parameters.GetBool("ip") && other.Session.Ip == account.Ip && other != user && MayModify(user, other.Name))
                    Kick(other);
        }

        // Adds "point" to the user's chips (operators of id 8) or sets them to it (roots and ids 5..8).
        [Command("$SUP")]
        private void SetUserPoint(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var name = parameters.GetUtfString("userName") ?? string.Empty;
            var add = parameters.GetBool("add");
            if ((add ? user.PrivilegeId == 8 : user.PrivilegeId == 3 || user.PrivilegeId >= 5) && MayModify(user, name))
                GiveChips(name, parameters.GetInt("point"), add);
        }

        // The users whose name or screen name is the given one.
        [Command("$LSU")]
        private void AdminListUsersWithSameName(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            if (!IsAdmin(user)) return;
            var name = parameters.GetUtfString("name") ?? string.Empty;
            var list = new SFSArray();
            foreach (var pair in UserRecords)
            {
                if (!string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase) && !string.Equals(pair.Value.GetUtfString("screenName"), name, StringComparison.OrdinalIgnoreCase)) continue;
                var item = new SFSObject();
                item.PutUtfString("id", pair.Key);
                item.PutUtfString("name", pair.Value.GetUtfString("screenName"));
                item.PutInt("score", pair.Value.GetInt("point"));
                item.PutUtfString("date", AccountOf(pair.Key).LastLogin.ToString("dd.MM.yyyy HH:mm"));
                list.AddSFSObject(item);
            }
            var reply = new SFSObject();
            reply.PutSFSArray("userList", list);
            Send(user, "$LSU", reply);
        }

        // The user's last IP and every known user last seen on it.
        [Command("$SIU")]
        private void AdminListUsersWithSameIP(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            if (!IsAdmin(user)) return;
            var name = parameters.GetUtfString("name") ?? string.Empty;
            var known = UserRecords.ContainsKey(name);
            var ip = known ? AccountOf(name).Ip : string.Empty;
            var reply = new SFSObject();
            reply.PutUtfString("id", known ? name : string.Empty);
            reply.PutUtfString("ip", ip);
            reply.PutBool("isOnline", GetUserByName(name) != null);
            reply.PutUtfStringArray("userList", known ? UserRecords.Keys.Where(n => AccountOf(n).Ip == ip).ToArray() : new string[0]);
            Send(user, "$SIU", reply);
        }

        [Command("$GUCS")]
        private void AdminGetUserDetails(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            if (!IsAdmin(user)) return;
            var name = parameters.GetUtfString("name") ?? string.Empty;
            var account = AccountOf(name);
            _ipBans.TryGetValue(account.Ip, out var ipBan);
            var reply = new SFSObject();
            reply.PutBool("isOnline", GetUserByName(name) != null);
            reply.PutBool("isBanned", Active(account.Ban) || Active(ipBan));
            reply.PutSFSArray("banList", account.BanList);
            reply.PutUtfString("ip", account.Ip);
            Send(user, "$GUCS", reply);
        }

        // Root only: the user's privilege id from now on, pushed as "$SUPL" to whoever knows the user.
        [Command("$GOP")]
        private void AdminUpdatePrivilegeLevel(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var name = parameters.GetUtfString("name") ?? string.Empty;
            if (user.PrivilegeId != 3 || !MayModify(user, name)) return;
            var num = parameters.GetInt("num");
            AccountOf(name).PrivilegeId = num;
            var target = GetUserByName(name);
            var receivers = new HashSet<ZoneUser> { user };
            if (target != null)
            {
                target.PrivilegeId = num;
                receivers.UnionWith(Seers(target));
            }
            var push = new SFSObject();
            push.PutUtfString("name", name);
            push.PutInt("num", num);
            foreach (var receiver in receivers) Send(receiver, "$SUPL", push);
        }

        // The stand-in keeps no chat history, so there is nothing to clear but the note of it.
        [Command("$CGC")]
        private void ClearGroupChat(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var salon = user.Rooms.Find(r => !r.IsGame);
            if (IsAdmin(user) && salon != null) Console.Error.WriteLine("GameServer: " + user.Name + " cleared the chat of " + salon.Name);
        }

        [Command("$EGC")]
        private void EnableGroupChat(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var salon = user.Rooms.Find(r => !r.IsGame);
            if (!IsAdmin(user) || salon == null) return;
            var variables = new SFSObject();
            variables.PutBool("chatStatus", parameters.GetBool("chatStatus"));
            SetRoomVariables(salon, variables);
        }

        // Root only: lifts every ban the named admin placed.
        [Command("$RBU")]
        private void AdminBulkUnban(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var admin = parameters.GetUtfString("name");
            if (user.PrivilegeId != 3) return;
            foreach (var ip in _ipBans.Where(p => p.Value.Admin == admin).Select(p => p.Key).ToArray()) _ipBans.Remove(ip);
            foreach (var account in _accounts.Values.Where(a => a.Ban != null && a.Ban.Admin == admin))
            {
                account.Ban = null;
                var entry = new SFSObject();
                entry.PutBool("isBan", false);
                entry.PutUtfString("name", user.Name);
                entry.PutUtfString("date", Now());
                account.BanList.AddSFSObject(entry);
            }
        }

        // A marquee message awaiting a root's approval (console "tm NAME TEXT").
        public void PostTopMessage(string name, string text)
        {
            lock (this)
            {
                var message = new SFSObject();
                message.PutInt("id", ++_lastId);
                message.PutUtfString("un", name);
                message.PutUtfString("m", text);
                message.PutUtfString("d", Now());
                message.PutInt("v", 0);
                _topMessages.Add(message);
            }
        }

        [Command("$GTM")]
        private void GetTopMessages(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            if (user.PrivilegeId != 3) return;
            var list = new SFSArray();
            foreach (var message in _topMessages) list.AddSFSObject(message);
            var reply = new SFSObject();
            reply.PutSFSArray("m", list);
            Send(user, "$GTM", reply);
        }

        // "s" 1 approves the message, 0 deletes it.
        [Command("$VTM")]
        private void VerifyTopMessages(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var message = _topMessages.Find(m => m.GetInt("id") == parameters.GetInt("id"));
            if (user.PrivilegeId != 3 || message == null) return;
            if (parameters.GetInt("s") == 1) message.PutInt("v", 1);
            else _topMessages.Remove(message);
        }
    }
}
