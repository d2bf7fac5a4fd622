// The SmartFox zone of the game server stand-in (plain, in memory): login and logout, the salons, room groups,
// joining and leaving rooms, public and private messages, invitations, user and room variables. The zone's
// extension commands live in the other files of this partial class (see the registry below).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        public delegate void Handler(ZoneUser user, ISFSObject parameters, ZoneRoom room);

        [AttributeUsage(AttributeTargets.Method)]
        public class CommandAttribute : Attribute
        {
            public CommandAttribute(string cmd) { Cmd = cmd; }
            public string Cmd { get; private set; }
        }

        private class Invitation
        {
            public ZoneUser Inviter, Invitee;
            public ISFSObject Params;
            public DateTime Expires;
        }

        // The eight salons of the lobby list (LobbyItemPrefabsVO); each is a room in a group of its own name.
        public static readonly string[] Salons = { "caylakzade", "ustazade", "beyzade", "hanzade", "sehzade", "sultanzade", "galberel", "seriSalon" };
        public const int SalonSize = 100;

        // Extension commands: cmd -> handler(user, params, room; null for a zone-level request).
        // To add commands, write a new file with `public partial class Zone` and methods of the Handler shape marked
        // [Command("$XX")]; the constructor registers them. Every message and handler runs under lock (this zone).
        // Answer with Send(user, cmd, params) or Send(room, cmd, params); change state with SetUserVariables,
        // SetRoomVariables, CreateRoom, RemoveRoom, JoinRoom, LeaveRoom, SetSpectator; delay work with Schedule.
        private readonly Dictionary<string, Handler> _commands = new Dictionary<string, Handler>();
        private readonly Dictionary<int, Invitation> _invites = new Dictionary<int, Invitation>();
        private readonly string _root, _operator;
        private int _lastId;

        public Zone(string root, string operatorName)
        {
            _root = root;
            _operator = operatorName;
            foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var command = method.GetCustomAttribute<CommandAttribute>();
                if (command != null) _commands[command.Cmd] = (Handler)method.CreateDelegate(typeof(Handler), this);
            }
            // A salon's chat is on until an admin's "$EGC" turns it off.
            foreach (var salon in Salons)
                CreateRoom(salon, salon, false, SalonSize).Variables.PutBool("chatStatus", true);
        }

        public string Name { get { return "Pisti"; } }
        public bool Stopped { get; internal set; }
        public List<ZoneUser> Users { get; } = new List<ZoneUser>();
        public List<ZoneRoom> Rooms { get; } = new List<ZoneRoom>();
        // User name -> user variables, kept after logout for the next login.
        public Dictionary<string, SFSObject> UserRecords { get; } = new Dictionary<string, SFSObject>();

        // Runs after a user left a room (by request, logout, disconnection or RemoveRoom).
        partial void OnUserLeftRoom(ZoneUser user, ZoneRoom room);

        public ZoneUser GetUserByName(string name) { return Users.Find(u => u.Name == name); }
        public ZoneRoom GetRoomByName(string name) { return Rooms.Find(r => r.Name == name); }

        // Runs the action under the zone's lock after the delay, unless the server has stopped.
        public void Schedule(double seconds, Action action)
        {
            Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
            {
                lock (this)
                    if (!Stopped) Run(action);
            });
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("GameServer: " + ex);
            }
        }

        #region Messages

        private static SFSObject Message(string name)
        {
            var message = new SFSObject();
            message.PutUtfString("c", name);
            return message;
        }

        private static SFSObject Error(string name, int code, string text)
        {
            var message = Message(name);
            message.PutInt("ec", code);
            message.PutUtfString("em", text);
            return message;
        }

        private static SFSObject UserData(ZoneUser user, ZoneRoom room = null)
        {
            var data = new SFSObject();
            data.PutInt("i", user.Id);
            data.PutUtfString("n", user.Name);
            data.PutInt("pr", user.PrivilegeId);
            data.PutSFSObject("v", user.Variables);
            if (room != null) data.PutBool("sp", room.Spectators.Contains(user));
            return data;
        }

        private static SFSObject RoomData(ZoneRoom room, bool withUsers)
        {
            var data = new SFSObject();
            data.PutInt("i", room.Id);
            data.PutUtfString("n", room.Name);
            data.PutUtfString("g", room.GroupId);
            data.PutBool("gm", room.IsGame);
            data.PutInt("mx", room.MaxUsers);
            data.PutInt("uc", room.PlayerCount);
            data.PutSFSObject("v", room.Variables);
            if (!withUsers) return data;
            var users = new SFSArray();
            foreach (var user in room.Users) users.AddSFSObject(UserData(user, room));
            data.PutSFSArray("us", users);
            return data;
        }

        private static void SendTo(IEnumerable<ZoneUser> users, ISFSObject message)
        {
            foreach (var user in users) user.Session.Send(message);
        }

        // Who knows the room: its users and the subscribers of its group.
        private HashSet<ZoneUser> Watchers(ZoneRoom room)
        {
            var users = new HashSet<ZoneUser>(room.Users);
            foreach (var user in Users)
                if (user.Groups.Contains(room.GroupId)) users.Add(user);
            return users;
        }

        // Who knows the user: itself and the users of its rooms.
        private static HashSet<ZoneUser> Seers(ZoneUser user)
        {
            var users = new HashSet<ZoneUser> { user };
            foreach (var room in user.Rooms) users.UnionWith(room.Users);
            return users;
        }

        private void SendCount(ZoneRoom room)
        {
            var message = Message("count");
            message.PutInt("ri", room.Id);
            message.PutInt("uc", room.PlayerCount);
            var watchers = Watchers(room);
            watchers.ExceptWith(room.Users);
            SendTo(watchers, message);
        }

        #endregion

        #region Helpers for the extension commands

        // An EXTENSION_RESPONSE to one user; room is passed on to the client as the event's room.
        public void Send(ZoneUser user, string cmd, ISFSObject parameters, ZoneRoom room = null)
        {
            var message = Message("ext");
            message.PutUtfString("cmd", cmd);
            message.PutSFSObject("p", parameters);
            if (room != null) message.PutInt("ri", room.Id);
            user.Session.Send(message);
        }

        // An EXTENSION_RESPONSE to every user in the room.
        public void Send(ZoneRoom room, string cmd, ISFSObject parameters)
        {
            foreach (var user in room.Users) Send(user, cmd, parameters, room);
        }

        // Sets the given variables and pushes them to the user and the users of its rooms.
        public void SetUserVariables(ZoneUser user, ISFSObject variables)
        {
            foreach (var pair in ((SFSObject)variables).Values) user.Variables.Values[pair.Key] = pair.Value;
            var message = Message("userVars");
            message.PutInt("ui", user.Id);
            message.PutSFSObject("v", variables);
            SendTo(Seers(user), message);
        }

        // Sets the given variables and pushes them to the room's users and its group's subscribers.
        public void SetRoomVariables(ZoneRoom room, ISFSObject variables)
        {
            foreach (var pair in ((SFSObject)variables).Values) room.Variables.Values[pair.Key] = pair.Value;
            var message = Message("roomVars");
            message.PutInt("ri", room.Id);
            message.PutSFSObject("v", variables);
            SendTo(Watchers(room), message);
        }

        // Adds a room to a group (ROOM_ADD to the group's subscribers).
        public ZoneRoom CreateRoom(string name, string groupId, bool isGame, int maxUsers, ISFSObject variables = null)
        {
            var room = new ZoneRoom { Id = ++_lastId, Name = name, GroupId = groupId, IsGame = isGame, MaxUsers = maxUsers };
            if (variables != null)
                foreach (var pair in ((SFSObject)variables).Values) room.Variables.Values[pair.Key] = pair.Value;
            Rooms.Add(room);
            var message = Message("roomAdd");
            message.PutSFSObject("r", RoomData(room, false));
            SendTo(Watchers(room), message);
            return room;
        }

        // Makes its users leave, then removes the room (ROOM_REMOVE to the group's subscribers).
        public void RemoveRoom(ZoneRoom room)
        {
            foreach (var user in room.Users.ToArray()) LeaveRoom(user, room);
            var message = Message("roomRemove");
            message.PutInt("ri", room.Id);
            SendTo(Watchers(room), message);
            Rooms.Remove(room);
        }

        // ROOM_JOIN to the user, USER_ENTER_ROOM to the others in the room.
        public void JoinRoom(ZoneUser user, ZoneRoom room, bool spectator)
        {
            room.Users.Add(user);
            if (spectator) room.Spectators.Add(user);
            user.Rooms.Add(room);
            var enter = Message("enter");
            enter.PutInt("ri", room.Id);
            enter.PutSFSObject("u", UserData(user, room));
            foreach (var other in room.Users)
                if (other != user) other.Session.Send(enter);
            var join = Message("join");
            join.PutSFSObject("r", RoomData(room, true));
            user.Session.Send(join);
            SendCount(room);
        }

        // USER_EXIT_ROOM to everyone in the room, the user included.
        public void LeaveRoom(ZoneUser user, ZoneRoom room)
        {
            var exit = Message("exit");
            exit.PutInt("ri", room.Id);
            exit.PutInt("ui", user.Id);
            SendTo(room.Users, exit);
            room.Users.Remove(user);
            room.Spectators.Remove(user);
            user.Rooms.Remove(room);
            SendCount(room);
            OnUserLeftRoom(user, room);
        }

        // Turns a user in the room into a spectator or a player.
        public void SetSpectator(ZoneUser user, ZoneRoom room, bool spectator)
        {
            if (spectator) room.Spectators.Add(user);
            else room.Spectators.Remove(user);
            var message = Message("spec");
            message.PutInt("ri", room.Id);
            message.PutInt("ui", user.Id);
            message.PutBool("sp", spectator);
            SendTo(room.Users, message);
            SendCount(room);
        }

        #endregion

        #region Requests

        internal void Handle(Session session, SFSObject m)
        {
            lock (this) Run(() => Handle(session, session.User, m.GetUtfString("c"), m));
        }

        internal void Disconnected(Session session)
        {
            lock (this)
                if (session.User != null) Run(() => Logout(session.User));
        }

        private void Handle(Session session, ZoneUser user, string c, SFSObject m)
        {
            if (c == "login")
            {
                Login(session, m.GetUtfString("un"), m.GetSFSObject("p"));
                return;
            }
            if (user == null) return;
            ZoneRoom room;
            switch (c)
            {
                case "logout":
                    Logout(user);
                    session.Send(Message("logout"));
                    break;
                case "join":
                    room = GetRoomByName(m.GetUtfString("rn"));
                    if (room == null) session.Send(Error("joinErr", 1, "Unknown room"));
                    else if (room.Users.Contains(user)) session.Send(Error("joinErr", 3, "Already joined"));
                    else if (room.Users.Count >= room.MaxUsers) session.Send(Error("joinErr", 2, "Room full"));
                    else JoinRoom(user, room, false);
                    break;
                case "leave":
                    room = Rooms.Find(r => r.Id == m.GetInt("ri"));
                    if (room != null && room.Users.Contains(user)) LeaveRoom(user, room);
                    break;
                case "sub":
                    var rooms = Rooms.FindAll(r => r.GroupId == m.GetUtfString("g"));
                    if (rooms.Count == 0)
                    {
                        session.Send(Error("subErr", 1, "Unknown group"));
                        break;
                    }
                    room = GetRoomByName(m.GetUtfString("g"));
                    if (room != null && room.Users.Count >= room.MaxUsers && !room.Users.Contains(user))
                    {
                        // A full salon answers "$RSF" (SERVER.md §2).
                        Send(user, "$RSF", new SFSObject());
                        break;
                    }
                    user.Groups.Add(m.GetUtfString("g"));
                    var list = new SFSArray();
                    foreach (var r in rooms) list.AddSFSObject(RoomData(r, false));
                    var sub = Message("sub");
                    sub.PutUtfString("g", m.GetUtfString("g"));
                    sub.PutSFSArray("rs", list);
                    session.Send(sub);
                    break;
                case "unsub":
                    if (!user.Groups.Remove(m.GetUtfString("g")))
                    {
                        session.Send(Error("unsubErr", 1, "Not subscribed"));
                        break;
                    }
                    var unsub = Message("unsub");
                    unsub.PutUtfString("g", m.GetUtfString("g"));
                    session.Send(unsub);
                    break;
                case "pub":
                    room = Rooms.Find(r => r.Id == m.GetInt("ri"));
                    if (room == null || !room.Users.Contains(user)) break;
                    var pub = Message("pub");
                    pub.PutInt("ri", room.Id);
                    pub.PutInt("ui", user.Id);
                    pub.PutUtfString("m", m.GetUtfString("m"));
                    pub.PutSFSObject("p", m.GetSFSObject("p"));
                    SendTo(room.Users, pub);
                    break;
                case "priv":
                    var receiver = Users.Find(u => u.Id == m.GetInt("ui"));
                    if (receiver == null) break;
                    var priv = Message("priv");
                    priv.PutSFSObject("u", UserData(user));
                    priv.PutUtfString("m", m.GetUtfString("m"));
                    priv.PutSFSObject("p", m.GetSFSObject("p"));
                    receiver.Session.Send(priv);
                    break;
                case "ext":
                    room = m.ContainsKey("ri") ? Rooms.Find(r => r.Id == m.GetInt("ri")) : null;
                    if (_commands.TryGetValue(m.GetUtfString("cmd"), out var handler)) handler(user, m.GetSFSObject("p"), room);
                    else Console.Error.WriteLine("GameServer: no handler for " + m.GetUtfString("cmd"));
                    break;
                case "inv":
                    Invite(user, m.GetIntArray("uis"), m.GetInt("t"), m.GetSFSObject("p"));
                    break;
                case "invr":
                    Reply(user, m.GetInt("ii"), m.GetInt("r"), m.GetSFSObject("p"));
                    break;
            }
        }

        // The Facebook stand-in's one local test user: its access token -> its user id, the name of its account.
        private static readonly Dictionary<string, string> FacebookUsers = new Dictionary<string, string> { { "local-test-token", "100000000000001" } };

        // Any non-empty name that is not logged in already nor banned (Admit); the user variables of SERVER.md §4.2-4.3.
        // A Facebook login's name is its token, taken to its user's account; a guest whose name is online gets a fresh
        // guest account (the name plus a number), whose name the client keeps for its next guest login.
        private void Login(Session session, string name, ISFSObject parameters)
        {
            if (parameters.GetBool("isFacebook") && FacebookUsers.TryGetValue(name, out var userId)) name = userId;
            if (parameters.GetBool("isGuest") && GetUserByName(name) != null)
            {
                var n = 2;
                while (UserRecords.ContainsKey(name + n)) n++;
                name += n;
            }
            if (session.User != null || string.IsNullOrEmpty(name) || GetUserByName(name) != null)
            {
                session.Send(Error("loginErr", string.IsNullOrEmpty(name) ? 1 : 2, string.IsNullOrEmpty(name) ? "Empty user name" : "Already logged in"));
                return;
            }
            var refusal = Admit(session, name);
            if (refusal != null)
            {
                session.Send(Error("loginErr", 3, refusal));
                return;
            }
            if (!UserRecords.TryGetValue(name, out var variables))
                UserRecords[name] = variables = NewUserVariables(name);
            var user = new ZoneUser { Id = ++_lastId, Name = name, Session = session, Variables = variables };
            user.PrivilegeId = Privilege(name);
            session.User = user;
            Users.Add(user);
            var login = Message("login");
            login.PutSFSObject("u", UserData(user));
            login.PutSFSObject("p", new SFSObject());
            session.Send(login);
        }

        private static SFSObject NewUserVariables(string name)
        {
            var settings = new SFSObject();
            settings.PutUtfString("color", "#000000");
            settings.PutUtfString("nickColor", "#000000");
            settings.PutUtfString("font", "Myriad Web Pro");
            foreach (var key in new[] { "invitation", "privateChat", "sound", "chatBaloons", "isVisible" })
                settings.PutInt(key, 1);
            var variables = new SFSObject();
            variables.PutUtfString("screenName", name);
            variables.PutUtfString("Gender", "m");
            variables.PutInt("point", 100000);
            variables.PutUtfString("photo", "photo");
            variables.PutBool("isVIP", false);
            variables.PutInt("roomNo", 0);
            variables.PutInt("playedGames", 0);
            variables.PutBool("chatRoomSilenced", false);
            variables.PutBool("chatAllSilenced", false);
            variables.PutSFSArray("blocked", new SFSArray());
            variables.PutSFSObject("settings", settings);
            return variables;
        }

        private void Logout(ZoneUser user)
        {
            foreach (var room in user.Rooms.ToArray()) LeaveRoom(user, room);
            user.Groups.Clear();
            Users.Remove(user);
            user.Session.User = null;
        }

        // The invitees get the invitation with its parameters and "isSuccess" true, but none whose settings turn
        // invitations off (the inviter gets no reply then, as for an invitation not answered).
        private void Invite(ZoneUser inviter, int[] invitees, int seconds, ISFSObject parameters)
        {
            parameters.PutBool("isSuccess", true);
            foreach (var id in invitees)
            {
                var invitee = Users.Find(u => u.Id == id);
                if (invitee == null || invitee.Variables.GetSFSObject("settings").GetInt("invitation") == 0) continue;
                _invites[++_lastId] = new Invitation { Inviter = inviter, Invitee = invitee, Params = parameters, Expires = DateTime.UtcNow.AddSeconds(seconds) };
                var message = Message("inv");
                message.PutInt("ii", _lastId);
                message.PutSFSObject("u", UserData(inviter));
                message.PutInt("t", seconds);
                message.PutSFSObject("p", parameters);
                invitee.Session.Send(message);
            }
        }

        // The inviter gets the reply; an accepted invitee joins the invitation's "roomName" through the "$JR" command
        // as if it had asked for any free seat ({"roomId", "isSpectator": false}), or directly while there is none.
        private void Reply(ZoneUser invitee, int id, int reply, ISFSObject parameters)
        {
            if (!_invites.TryGetValue(id, out var invite) || invite.Invitee != invitee || invite.Expires < DateTime.UtcNow)
            {
                invitee.Session.Send(Error("invrErr", 1, "No such invitation"));
                return;
            }
            _invites.Remove(id);
            if (Users.Contains(invite.Inviter))
            {
                var message = Message("invr");
                message.PutSFSObject("u", UserData(invitee));
                message.PutInt("r", reply);
                message.PutSFSObject("p", parameters);
                invite.Inviter.Session.Send(message);
            }
            if (reply != 0) return;
            var name = invite.Params.GetUtfString("roomName");
            if (_commands.TryGetValue("$JR", out var join))
            {
                var request = new SFSObject();
                request.PutUtfString("roomId", name);
                request.PutBool("isSpectator", false);
                join(invitee, request, null);
                return;
            }
            var room = GetRoomByName(name);
            if (room != null && !room.Users.Contains(invitee)) JoinRoom(invitee, room, room.IsGame && room.PlayerCount >= room.MaxUsers);
        }

        [Command("$CT")]
        private void KeepAlive(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            user.LastKeepAlive = DateTime.UtcNow;
        }

        #endregion
    }
}
