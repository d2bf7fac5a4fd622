// The game server stand-in's tables (SERVER.md §3, §4.1, §5.2; PROTOCOL.md): $CGR, $PN, $JR, $STP, $KUFG, leaving,
// $SWR (bots), $SWD (invitations), $SGT and $SG. A table is a game Room "Masa<n>" in its salon's group with the room
// variables settings, CKP (always 0: no pot), slot1..slotN, rosi, rl, GameState and $GS. A bot sits as "Bot<seat>_R"
// and is listed in rl; a human may take its seat. A player who leaves during a game is replaced by a bot; a table
// with no seated human is removed. The game starts when the table is full and every seated human has sent $SG.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        // SmartFoxGameState values (PROTOCOL.md: 7 = Stopped while a table waits).
        private const int GsPaused = 1, GsPlaying = 2, GsFinished = 3, GsStopped = 7;

        private class Table
        {
            public ZoneRoom Room;
            public int No, Owner = 1, State = GsStopped;
            public string[] Seats;                                 // [1..MaxUsers]: user or bot name, null = empty
            public readonly HashSet<int> Bots = new HashSet<int>();
            public readonly HashSet<string> Ready = new HashSet<string>();
            public bool Countdown, Playing;
            // The dealer's state (Dealer.cs).
            public List<int> Deck, Pile;
            public List<int>[] Hands;
            public int[] Score, Taken;                             // per side: seats 1/3 and 2/4
            public int Turn, LastTaker, Moves, PauseNo;
            public bool FirstTaken;
            public string PausedBy;
        }

        private readonly Dictionary<ZoneRoom, Table> _tables = new Dictionary<ZoneRoom, Table>();
        private int _tableNo;

        private Table TableOf(ZoneUser user) { return _tables.Values.FirstOrDefault(t => t.Room.Users.Contains(user)); }
        private Table TableIn(ZoneRoom room) { return room != null && _tables.TryGetValue(room, out var t) ? t : null; }
        private static ISFSObject Settings(Table t) { return t.Room.Variables.GetSFSObject("settings"); }
        private static int SeatOf(Table t, ZoneUser user) { return Array.IndexOf(t.Seats, user.Name); }
        private static bool IsFree(Table t, int slot) { return slot > 0 && slot < t.Seats.Length && (t.Seats[slot] == null || t.Bots.Contains(slot)); }
        private static IEnumerable<int> Humans(Table t) { return Enumerable.Range(1, t.Seats.Length - 1).Where(i => t.Seats[i] != null && !t.Bots.Contains(i)); }
        private static bool IsOwner(Table t, ZoneUser user) { return t != null && t.Seats[t.Owner] == user.Name; }

        // An empty seat, else a bot's seat, else 0.
        private static int FreeSeat(Table t)
        {
            var empty = Array.IndexOf(t.Seats, null, 1);
            return empty > 0 ? empty : t.Bots.DefaultIfEmpty(0).Min();
        }

        private SFSObject TableVars(Table t)
        {
            var vars = new SFSObject();
            for (var i = 1; i < t.Seats.Length; i++)
            {
                var seat = new SFSObject();
                seat.PutInt("slotId", i);
                if (t.Seats[i] != null)
                {
                    var user = t.Bots.Contains(i) ? null : GetUserByName(t.Seats[i]);
                    seat.PutUtfString("userName", t.Seats[i]);
                    seat.PutUtfString("Gender", user != null ? user.Variables.GetUtfString("Gender") : "m");
                    seat.PutInt("point", user != null ? user.Variables.GetInt("point") : 0);
                    seat.PutBool("ispause", t.PausedBy == t.Seats[i]);
                }
                vars.PutSFSObject("slot" + i, seat);
            }
            vars.PutInt("rosi", t.Owner);
            var bots = new SFSArray();
            foreach (var slot in t.Bots.OrderBy(s => s)) bots.AddInt(slot);
            vars.PutSFSArray("rl", bots);
            vars.PutInt("GameState", t.State);
            vars.PutBool("$GS", t.Playing);
            return vars;
        }

        // Pushes the table's variables that changed (ROOM_VARIABLES_UPDATE).
        private void PushTable(Table t)
        {
            var vars = TableVars(t);
            var changed = new SFSObject();
            foreach (var key in vars.GetKeys())
                if (!t.Room.Variables.ContainsKey(key) || Dump(vars, key) != Dump(t.Room.Variables, key)) changed.Values[key] = vars.Values[key];
            if (changed.Values.Count > 0) SetRoomVariables(t.Room, changed);
        }

        private static string Dump(SFSObject variables, string key)
        {
            var one = new SFSObject();
            one.Values[key] = variables.Values[key];
            return one.GetDump();
        }

        // A table in the group from a $CGR settings object; MaxUsers 4 for type 4 ("Eşli"), else 2.
        private Table NewTable(string group, ISFSObject p)
        {
            var settings = new SFSObject();
            foreach (var key in new[] { "point", "type", "timer", "gs", "sc" }) settings.PutInt(key, p.GetInt(key));
            settings.PutInt("gameCount", p.GetInt("gs"));
            settings.PutInt("score", p.GetInt("gs"));
            settings.PutBool("isSpectator", p.GetInt("sc") > 0);
            settings.PutBool("isCanak", false);
            settings.PutSFSObject("boolArr", p.GetSFSObject("boolArr") ?? new SFSObject());
            var max = p.GetInt("type") == 4 ? 4 : 2;
            var t = new Table { No = ++_tableNo, Seats = new string[max + 1] };
            var vars = TableVars(t);
            vars.PutSFSObject("settings", settings);
            vars.PutInt("CKP", 0);
            t.Room = CreateRoom("Masa" + t.No, group, true, max, vars);
            _tables[t.Room] = t;
            return t;
        }

        // Seats a user who is not in the table yet (slot 0 = spectator) and joins it to the Room.
        private void Enter(Table t, ZoneUser user, int slot)
        {
            if (slot > 0) TakeSeat(t, user, slot);
            JoinRoom(user, t.Room, slot == 0);
            var roomNo = new SFSObject();
            roomNo.PutInt("roomNo", t.No);
            SetUserVariables(user, roomNo);
            if (t.Playing) SendState(t, user, "$SHG", true, t.Deck.Count);
            CheckFull(t);
        }

        private void TakeSeat(Table t, ZoneUser user, int slot)
        {
            t.Seats[slot] = user.Name;
            t.Bots.Remove(slot);
            t.Countdown = false;
            PushTable(t);
        }

        // $SGT once the table is full and waiting (again after a human took a seat, who has to send $SG too).
        private void CheckFull(Table t)
        {
            if (t.Playing || t.Countdown || Array.IndexOf(t.Seats, null, 1) > 0) return;
            t.Countdown = true;
            Send(t.Room, "$SGT", new SFSObject());
        }

        [Command("$CGR")]
        private void CreateTable(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var salon = user.Rooms.LastOrDefault(r => !r.IsGame);
            if (salon == null || TableOf(user) != null) return;
            Enter(NewTable(salon.GroupId, parameters), user, 1);
        }

        // An empty seat at a table of the salon that is not invitation-only, else a new table of plain settings at the
        // salon's lowest stake.
        [Command("$PN")]
        private void PlayNow(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var salon = user.Rooms.LastOrDefault(r => !r.IsGame);
            if (salon == null || TableOf(user) != null) return;
            var t = _tables.Values.FirstOrDefault(x => x.Room.GroupId == salon.GroupId && Array.IndexOf(x.Seats, null, 1) > 0 && !Settings(x).GetSFSObject("boolArr").GetBool("cb4"));
            if (t == null)
            {
                var settings = new SFSObject();
                settings.PutInt("point", int.Parse(SalonBets[Array.IndexOf(Salons, salon.Name)].Split('-')[0]));
                settings.PutInt("type", 2);
                settings.PutInt("sc", 10);
                var flags = new SFSObject();
                foreach (var key in new[] { "cb1", "cb2", "cb3", "cb5" }) flags.PutBool(key, true);
                settings.PutSFSObject("boolArr", flags);
                t = NewTable(salon.GroupId, settings);
            }
            Enter(t, user, Array.IndexOf(t.Seats, null, 1));
        }

        // {roomId: table name, isSpectator, slotId (absent = any free seat)}; a refusal is a ROOM_JOIN_ERROR.
        [Command("$JR")]
        private void JoinTable(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(GetRoomByName(parameters.GetUtfString("roomId")));
            var slot = t == null || parameters.GetBool("isSpectator") ? 0 : parameters.ContainsKey("slotId") ? parameters.GetInt("slotId") : FreeSeat(t);
            if (slot > 0 && !IsFree(t, slot)) slot = -1;
            if (slot == 0 && t != null && (!Settings(t).GetBool("isSpectator") || t.Room.Spectators.Count >= Settings(t).GetInt("sc"))) slot = -1;
            if (t == null || slot < 0 || TableOf(user) != null)
            {
                user.Session.Send(Error("joinErr", 2, "Table full"));
                return;
            }
            Enter(t, user, slot);
        }

        [Command("$STP")]
        private void SpectatorToPlayer(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableOf(user);
            var slot = parameters.GetInt("slotId");
            if (t == null || !t.Room.Spectators.Contains(user) || !IsFree(t, slot)) return;
            TakeSeat(t, user, slot);
            SetSpectator(user, t.Room, false);
            if (t.Playing) SendState(t, user, "$SHG", true, t.Deck.Count);
            CheckFull(t);
        }

        // The owner takes a user out of the table; the kicked user then gets $KUFG {userName}.
        [Command("$KUFG")]
        private void KickFromTable(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableOf(user);
            var target = GetUserByName(parameters.GetUtfString("userName"));
            if (!IsOwner(t, user) || target == null || target == user || !t.Room.Users.Contains(target)) return;
            LeaveRoom(target, t.Room);
            var message = new SFSObject();
            message.PutUtfString("userName", target.Name);
            Send(target, "$KUFG", message);
        }

        partial void OnUserLeftRoom(ZoneUser user, ZoneRoom room)
        {
            if (!room.IsGame) return;
            var roomNo = new SFSObject();
            roomNo.PutInt("roomNo", 0);
            SetUserVariables(user, roomNo);
            var t = TableIn(room);
            if (t == null) return;
            var slot = SeatOf(t, user);
            t.Ready.Remove(user.Name);
            if (slot > 0)
            {
                t.Seats[slot] = t.Playing ? "Bot" + slot + "_R" : null;
                if (t.Playing) t.Bots.Add(slot);
                else t.Countdown = false;
            }
            if (!Humans(t).Any())
            {
                _tables.Remove(room);
                RemoveRoom(room);
                return;
            }
            if (slot == t.Owner) t.Owner = Humans(t).First();
            if (t.PausedBy == user.Name) Resume(t);
            PushTable(t);
            PlayBot(t);
        }

        [Command("$SWR")]
        private void StartWithBots(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(room);
            if (!IsOwner(t, user) || t.Playing) return;
            for (var i = 1; i < t.Seats.Length; i++)
            {
                if (t.Seats[i] != null) continue;
                t.Seats[i] = "Bot" + i + "_R";
                t.Bots.Add(i);
            }
            PushTable(t);
            CheckFull(t);
        }

        // Invites the users of the table's salon who are at no table, as InviteUsersRequest does ({roomName}, 10 s).
        [Command("$SWD")]
        private void InviteToTable(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(room);
            var salon = t == null ? null : GetRoomByName(t.Room.GroupId);
            if (!IsOwner(t, user) || salon == null) return;
            var invitation = new SFSObject();
            invitation.PutUtfString("roomName", t.Room.Name);
            Invite(user, salon.Users.Where(u => u != user && TableOf(u) == null).Select(u => u.Id).ToArray(), 10, invitation);
        }

        [Command("$SG")]
        private void StartGame(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(room);
            if (t == null || t.Playing || SeatOf(t, user) < 1) return;
            t.Ready.Add(user.Name);
            if (Array.IndexOf(t.Seats, null, 1) < 0 && Humans(t).All(i => t.Ready.Contains(t.Seats[i]))) Start(t);
        }
    }
}
