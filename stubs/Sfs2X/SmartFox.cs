// Stand-in for the SmartFox client: JSON over a WebSocket to the game server stand-in (ws://{host}:{port}/websocket),
// keeping the rooms and users the server announces. With ThreadSafeMode the events wait for ProcessEvents().
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Managers;
using Sfs2X.Logging;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public enum UseWebSocket
    {
        WS
    }

    public class SmartFox
    {
        private readonly Dictionary<string, List<EventListenerDelegate>> _listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Dictionary<LogLevel, List<EventListenerDelegate>> _logListeners = new Dictionary<LogLevel, List<EventListenerDelegate>>();
        private readonly ConcurrentQueue<Action> _events = new ConcurrentQueue<Action>();
        private readonly Dictionary<int, SFSRoom> _rooms = new Dictionary<int, SFSRoom>();
        private readonly HashSet<string> _groups = new HashSet<string>();
        private readonly SFSUserManager _users = new SFSUserManager();
        private readonly object _sendLock = new object();
        private ClientWebSocket _socket;
        private string _lostReason;

        public SmartFox(UseWebSocket useWebSocket)
        {
        }

        public bool ThreadSafeMode { get; set; }
        public bool Debug { get; set; }
        public bool IsConnecting { get; private set; }
        public bool IsConnected { get { return _socket != null && _socket.State == WebSocketState.Open; } }
        public string ConnectionMode { get { return "websocket"; } }
        public IUserManager UserManager { get { return _users; } }
        public User MySelf { get; private set; }

        public List<Room> JoinedRooms
        {
            get
            {
                var rooms = new List<Room>();
                foreach (var room in _rooms.Values)
                    if (room.IsJoined) rooms.Add(room);
                return rooms;
            }
        }

        public Room GetRoomByName(string name)
        {
            foreach (var room in _rooms.Values)
                if (room.Name == name) return room;
            return null;
        }

        public List<Room> GetRoomListFromGroup(string groupId)
        {
            var rooms = new List<Room>();
            foreach (var room in _rooms.Values)
                if (room.GroupId == groupId) rooms.Add(room);
            return rooms;
        }

        #region Listeners

        public void AddEventListener(string type, EventListenerDelegate listener)
        {
            if (!_listeners.ContainsKey(type)) _listeners[type] = new List<EventListenerDelegate>();
            _listeners[type].Add(listener);
        }

        public void RemoveAllEventListeners()
        {
            _listeners.Clear();
        }

        public void AddLogListener(LogLevel level, EventListenerDelegate listener)
        {
            if (!_logListeners.ContainsKey(level)) _logListeners[level] = new List<EventListenerDelegate>();
            _logListeners[level].Add(listener);
        }

        public void RemoveLogListener(LogLevel level, EventListenerDelegate listener)
        {
            if (_logListeners.ContainsKey(level)) _logListeners[level].Remove(listener);
        }

        private void Dispatch(string type, params object[] keysAndValues)
        {
            var parameters = new Hashtable();
            for (var i = 0; i < keysAndValues.Length; i += 2)
                parameters[keysAndValues[i]] = keysAndValues[i + 1];
            if (!_listeners.TryGetValue(type, out var listeners)) return;
            var e = new SFSEvent(type, parameters);
            foreach (var listener in listeners.ToArray())
                listener(e);
        }

        private void Log(LogLevel level, string message)
        {
            if (level == LogLevel.DEBUG && !Debug) return;
            Enqueue(() =>
            {
                if (!_logListeners.TryGetValue(level, out var listeners)) return;
                var e = new BaseEvent("log", new Hashtable { { "message", message } });
                foreach (var listener in listeners.ToArray())
                    listener(e);
            });
        }

        // Events run at once, or at the next ProcessEvents() in ThreadSafeMode.
        private void Enqueue(Action action)
        {
            if (ThreadSafeMode) _events.Enqueue(action);
            else action();
        }

        public void ProcessEvents()
        {
            while (_events.TryDequeue(out var action))
                action();
        }

        #endregion

        #region Connection

        public void Connect(ConfigData config)
        {
            if (IsConnecting || IsConnected) return;
            IsConnecting = true;
            var socket = new ClientWebSocket();
            var uri = "ws://" + config.Host + ":" + config.Port + "/websocket";
            Task.Run(async () =>
            {
                try
                {
                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                        await socket.ConnectAsync(new Uri(uri), timeout.Token);
                }
                catch (Exception ex)
                {
                    IsConnecting = false;
                    Log(LogLevel.ERROR, "Connection to " + uri + " failed: " + ex.Message);
                    Enqueue(() => Dispatch(SFSEvent.CONNECTION, "success", false));
                    return;
                }
                _socket = socket;
                _lostReason = "unknown";
                IsConnecting = false;
                Enqueue(() => Dispatch(SFSEvent.CONNECTION, "success", true));
                await Receive(socket);
            });
        }

        private async Task Receive(ClientWebSocket socket)
        {
            var buffer = new byte[8192];
            var text = new StringBuilder();
            try
            {
                while (true)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (!result.EndOfMessage) continue;
                    var json = text.ToString();
                    text.Clear();
                    Log(LogLevel.DEBUG, "Received " + json);
                    var message = Codec.Decode(json);
                    Enqueue(() => Handle(message));
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.WARN, "Connection lost: " + ex.Message);
            }
            var reason = _lostReason;
            Enqueue(() =>
            {
                Clear();
                Dispatch(SFSEvent.CONNECTION_LOST, "reason", reason);
            });
        }

        public void Disconnect()
        {
            var socket = _socket;
            if (socket == null || socket.State != WebSocketState.Open) return;
            _lostReason = "manual";
            try
            {
                socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "manual", CancellationToken.None).Wait(TimeSpan.FromSeconds(1));
            }
            catch (Exception ex)
            {
                Log(LogLevel.WARN, "Close failed: " + ex.Message);
            }
        }

        public void Send(IRequest request)
        {
            var socket = _socket;
            // A request sent while not connected is dropped silently here, whereas the real client
            // logs a warning.
            if (socket == null || socket.State != WebSocketState.Open) return;
            var json = Codec.Encode(((BaseRequest)request).Message);
            Log(LogLevel.DEBUG, "Sending " + json);
            try
            {
                lock (_sendLock)
                    socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            }
            catch (Exception ex)
            {
                Log(LogLevel.WARN, "Send failed: " + ex.Message);
            }
        }

        #endregion

        #region State kept from the server's messages

        private void Clear()
        {
            MySelf = null;
            _rooms.Clear();
            _groups.Clear();
            _users.Users.Clear();
        }

        private SFSUser PutUser(ISFSObject data)
        {
            var id = data.GetInt("i");
            if (!_users.Users.TryGetValue(id, out var user))
            {
                user = new SFSUser(id, data.GetUtfString("n"), MySelf != null && MySelf.Id == id);
                _users.Users[id] = user;
            }
            user.PrivilegeId = data.GetInt("pr");
            user.SetVariables(data.GetSFSObject("v"));
            return user;
        }

        private SFSRoom PutRoom(ISFSObject data)
        {
            var id = data.GetInt("i");
            if (!_rooms.TryGetValue(id, out var room))
                _rooms[id] = room = new SFSRoom(id);
            room.Name = data.GetUtfString("n");
            room.GroupId = data.GetUtfString("g");
            room.IsGame = data.GetBool("gm");
            room.MaxUsers = data.GetInt("mx");
            room.Count = data.GetInt("uc");
            room.SetVariables(data.GetSFSObject("v"));
            return room;
        }

        private SFSRoom RoomOf(ISFSObject message)
        {
            return message.ContainsKey("ri") && _rooms.TryGetValue(message.GetInt("ri"), out var room) ? room : null;
        }

        private SFSUser UserOf(ISFSObject message)
        {
            return _users.Users.TryGetValue(message.GetInt("ui"), out var user) ? user : null;
        }

        private static ArrayList Names(List<string> names)
        {
            return new ArrayList(names);
        }

        // Forgets a room (unless joined or in a subscribed group) and the users no joined room shares with this client.
        private void Forget(SFSRoom room)
        {
            if (room != null && !room.IsJoined && !_groups.Contains(room.GroupId)) _rooms.Remove(room.Id);
            foreach (var user in new List<SFSUser>(_users.Users.Values))
            {
                if (user == MySelf) continue;
                var shared = false;
                foreach (var joined in user.Rooms.Keys)
                    shared |= ((SFSRoom)joined).IsJoined;
                if (!shared) _users.Users.Remove(user.Id);
            }
        }

        private void Handle(SFSObject m)
        {
            SFSRoom room;
            SFSUser user;
            switch (m.GetUtfString("c"))
            {
                case "login":
                    MySelf = user = PutUser(m.GetSFSObject("u"));
                    user.IsItMe = true;
                    Dispatch(SFSEvent.LOGIN, "user", user, "data", m.GetSFSObject("p"));
                    break;
                case "logout":
                    Clear();
                    Dispatch(SFSEvent.LOGOUT);
                    break;
                case "roomAdd":
                    Dispatch(SFSEvent.ROOM_ADD, "room", PutRoom(m.GetSFSObject("r")));
                    break;
                case "roomRemove":
                    if ((room = RoomOf(m)) == null) break;
                    _rooms.Remove(room.Id);
                    room.IsJoined = false;
                    foreach (var u in room.Users) u.Rooms.Remove(room);
                    Forget(null);
                    Dispatch(SFSEvent.ROOM_REMOVE, "room", room);
                    break;
                case "join":
                    var data = m.GetSFSObject("r");
                    room = PutRoom(data);
                    room.IsJoined = true;
                    room.Users.Clear();
                    var users = data.GetSFSArray("us");
                    for (var i = 0; i < users.Size(); i++)
                    {
                        user = PutUser(users.GetSFSObject(i));
                        user.SetSpectator(room, users.GetSFSObject(i).GetBool("sp"));
                        room.Users.Add(user);
                    }
                    Dispatch(SFSEvent.ROOM_JOIN, "room", room);
                    break;
                case "enter":
                    if ((room = RoomOf(m)) == null) break;
                    user = PutUser(m.GetSFSObject("u"));
                    user.SetSpectator(room, m.GetSFSObject("u").GetBool("sp"));
                    if (!room.Users.Contains(user)) room.Users.Add(user);
                    Dispatch(SFSEvent.USER_ENTER_ROOM, "room", room, "user", user);
                    break;
                case "exit":
                    if ((room = RoomOf(m)) == null || (user = UserOf(m)) == null) break;
                    room.Users.Remove(user);
                    user.Rooms.Remove(room);
                    if (user == MySelf)
                    {
                        room.Count = room.UserCount;
                        room.IsJoined = false;
                        foreach (var u in room.Users) u.Rooms.Remove(room);
                        room.Users.Clear();
                    }
                    Forget(room);
                    Dispatch(SFSEvent.USER_EXIT_ROOM, "room", room, "user", user);
                    break;
                case "spec":
                    // No event is dispatched for a switch between spectator and player, whereas
                    // the real client fires SPECTATOR_TO_PLAYER or PLAYER_TO_SPECTATOR.
                    if ((room = RoomOf(m)) != null && (user = UserOf(m)) != null) user.SetSpectator(room, m.GetBool("sp"));
                    break;
                case "count":
                    // The count is updated without any event, whereas the real client dispatches
                    // USER_COUNT_CHANGE.
                    if ((room = RoomOf(m)) != null) room.Count = m.GetInt("uc");
                    break;
                case "roomVars":
                    if ((room = RoomOf(m)) == null) break;
                    Dispatch(SFSEvent.ROOM_VARIABLES_UPDATE, "room", room, "changedVars", Names(room.SetVariables(m.GetSFSObject("v"))));
                    break;
                case "userVars":
                    if ((user = UserOf(m)) == null) break;
                    Dispatch(SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", Names(user.SetVariables(m.GetSFSObject("v"))));
                    break;
                case "sub":
                    var group = m.GetUtfString("g");
                    _groups.Add(group);
                    var rooms = new List<Room>();
                    var list = m.GetSFSArray("rs");
                    for (var i = 0; i < list.Size(); i++)
                        rooms.Add(PutRoom(list.GetSFSObject(i)));
                    Dispatch(SFSEvent.ROOM_GROUP_SUBSCRIBE, "groupId", group, "newRooms", rooms);
                    break;
                case "unsub":
                    _groups.Remove(m.GetUtfString("g"));
                    foreach (var r in new List<SFSRoom>(_rooms.Values))
                        if (r.GroupId == m.GetUtfString("g")) Forget(r);
                    Dispatch(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, "groupId", m.GetUtfString("g"));
                    break;
                case "ext":
                    Dispatch(SFSEvent.EXTENSION_RESPONSE, "cmd", m.GetUtfString("cmd"), "params", m.GetSFSObject("p"), "room", RoomOf(m));
                    break;
                case "pub":
                    if ((room = RoomOf(m)) == null) break;
                    Dispatch(SFSEvent.PUBLIC_MESSAGE, "room", room, "sender", UserOf(m), "message", m.GetUtfString("m"), "data", m.GetSFSObject("p"));
                    break;
                case "priv":
                    Dispatch(SFSEvent.PRIVATE_MESSAGE, "sender", PutUser(m.GetSFSObject("u")), "message", m.GetUtfString("m"), "data", m.GetSFSObject("p"));
                    break;
                case "inv":
                    var invitation = new Invitation { Id = m.GetInt("ii"), Inviter = PutUser(m.GetSFSObject("u")), SecondsForAnswer = m.GetInt("t"), Params = m.GetSFSObject("p") };
                    Dispatch(SFSEvent.INVITATION, "invitation", invitation);
                    break;
                case "invr":
                    Dispatch(SFSEvent.INVITATION_REPLY, "invitee", PutUser(m.GetSFSObject("u")), "reply", m.GetInt("r"), "data", m.GetSFSObject("p"));
                    break;
                case "loginErr":
                    DispatchError(SFSEvent.LOGIN_ERROR, m);
                    break;
                case "joinErr":
                    DispatchError(SFSEvent.ROOM_JOIN_ERROR, m);
                    break;
                case "subErr":
                    DispatchError(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, m);
                    break;
                case "unsubErr":
                    DispatchError(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, m);
                    break;
                case "invrErr":
                    DispatchError(SFSEvent.INVITATION_REPLY_ERROR, m);
                    break;
            }
        }

        private void DispatchError(string type, ISFSObject m)
        {
            Dispatch(type, "errorCode", (short)m.GetInt("ec"), "errorMessage", m.GetUtfString("em"));
        }

        #endregion
    }
}
