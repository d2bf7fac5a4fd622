// The game server stand-in's lobby commands ($GL salons, $S e-mail, $SUS settings) and what the zone keeps per user
// name besides the user variables of UserRecords: the account (e-mail, IP, privilege, friends, bans, wheel).
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        // Per salon, in the order of Salons: its title and stake range "min-max". Its minimum entry is 1.5 times the
        // lowest stake, what CreateGameCommand asks of a table's opener.
        private static readonly string[] SalonTitles = { "Çaylakzade", "Ustazade", "Beyzade", "Hanzade", "Şehzade", "Sultanzade", "Galberel", "Seri Salon" };
        public static readonly string[] SalonBets = { "100-1000", "1000-5000", "5000-10000", "10000-25000", "25000-50000", "50000-100000", "1000-10000", "500-5000" };

        private class Account
        {
            public string Email = string.Empty, Ip = string.Empty;
            public DateTime LastLogin, VipUntil, WheelUsed;
            public int? PrivilegeId;
            public readonly HashSet<string> Friends = new HashSet<string>(), Requests = new HashSet<string>();
            // Friend name -> when chips were last sent to that friend.
            public readonly Dictionary<string, DateTime> ChipsSent = new Dictionary<string, DateTime>();
            public BanRecord Ban;
            public readonly SFSArray BanList = new SFSArray();
            // The wheel's rolled prize index (-1: none), the extra roll granted and whether it was used this turn.
            public int Prize = -1;
            public bool ExtraRoll, ExtraRollUsed;
        }

        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();

        private Account AccountOf(string name)
        {
            if (!_accounts.TryGetValue(name, out var account)) _accounts[name] = account = new Account();
            return account;
        }

        // Sets a user's variables by name: pushed while online, otherwise kept in its record for the next login.
        private void SetRecordVariables(string name, SFSObject variables)
        {
            var user = GetUserByName(name);
            if (user != null) SetUserVariables(user, variables);
            else if (UserRecords.TryGetValue(name, out var record))
                foreach (var pair in variables.Values) record.Values[pair.Key] = pair.Value;
        }

        private void GiveChips(string name, int amount, bool add = true)
        {
            var variables = new SFSObject();
            variables.PutInt("point", (add ? UserRecords[name].GetInt("point") : 0) + amount);
            SetRecordVariables(name, variables);
        }

        [Command("$GL")]
        private void GroupList(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var reply = new SFSObject();
            for (var i = 0; i < Salons.Length; i++)
            {
                var salon = new SFSObject();
                salon.PutInt("indexNo", i);
                salon.PutInt("min_entery", int.Parse(SalonBets[i].Split('-')[0]) * 3 / 2);
                salon.PutUtfString("title", SalonTitles[i]);
                salon.PutUtfString("bet_range", SalonBets[i]);
                salon.PutInt("userCount", GetRoomByName(Salons[i]).Users.Count);
                reply.PutSFSObject(Salons[i], salon);
            }
            Send(user, "$GL", reply);
        }

        [Command("$S")]
        private void SendEmail(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var reply = new SFSObject();
            reply.PutUtfString("email", AccountOf(user.Name).Email);
            Send(user, "$S", reply);
        }

        // The sent keys go into the "settings" variable; the reply is the whole settings object.
        [Command("$SUS")]
        private void SetUserSettings(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var settings = new SFSObject();
            foreach (var pair in ((SFSObject)user.Variables.GetSFSObject("settings")).Values) settings.Values[pair.Key] = pair.Value;
            foreach (var pair in ((SFSObject)parameters).Values) settings.Values[pair.Key] = pair.Value;
            var variables = new SFSObject();
            variables.PutSFSObject("settings", settings);
            SetUserVariables(user, variables);
            Send(user, "$SUS", settings);
        }
    }
}
