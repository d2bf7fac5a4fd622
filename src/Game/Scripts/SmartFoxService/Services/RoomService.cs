/*
 * Keeps the local view of which rooms and games the current user is in and a sorted catalogue of
 * lobby room entries, and sends the room, game and invitation requests. The join and leave signal
 * handlers keep JoinedRooms current. CurrentRoom, CurrentGame and IsJoined read that list, and the
 * play and create calls use them to choose their path. When the target room is not yet joined,
 * PlayNow and CreateGame store the intent in JoinAndPlayInfo and subscribe to the room group
 * instead of acting; this class never reads JoinAndPlayInfo back and only clears it when the
 * connection is lost. PostConstruct must run before any handler or query, because JoinedRooms is
 * null until then.
 */
using System.Collections.Generic;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;

namespace Assets.Game.Scripts.SmartFoxService.Services {
    internal class RoomService : IRoomService {
        /// <summary>
        /// Looks up catalogue entries by name. It holds the same instances as _rooms, so SetRooms
        /// changing an entry through the map also changes the object in the list.
        /// </summary>
        private readonly Dictionary<string, RoomVO> _roomsMap = new Dictionary<string, RoomVO>();
        /// <summary>
        /// The catalogue in display order; SetRooms re-sorts it with RoomVO's default comparison
        /// after every merge.
        /// </summary>
        private readonly List<RoomVO> _rooms = new List<RoomVO>();
        /// <summary>
        /// Inviter names that CanInvite refuses; every add path checks Contains first, so a name
        /// appears at most once.
        /// </summary>
        private readonly List<string> _inviteBlockedUsers = new List<string>();
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public SmartFoxRoomsUpdatedSignal SmartFoxRoomsUpdated { get; set; }
        [Inject]
        public SmartFoxJoinRoomStartedSignal SmartFoxJoinRoomStarted { get; set; }
        [Inject]
        public SmartFoxRoomJoinSignal SmartFoxRoomJoin { get; set; }
        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }
        [Inject]
        public SmartFoxRoomGroupSubscribeSignal SmartFoxRoomGroupSubscribe { get; set; }
        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }
        [Inject]
        public SmartFoxRoomRemoveSignal SmartFoxRoomRemove { get; set; }
        [Inject]
        public SmartFoxRoomGroupUnsubscribeSignal SmartFoxRoomGroupUnsubscribe { get; set; }
        [Inject]
        public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }
        /// <summary>
        /// Filled in the order join events arrive; the most recently added entries win in
        /// CurrentRoom and CurrentGame.
        /// </summary>
        public List<Room> JoinedRooms { get; private set; }
        /// <summary>
        /// Scans from the end, so the last-added non-game room wins. [lobby, gameA, roomB] gives
        /// roomB, [lobby, gameA] gives lobby, and no non-game room gives null.
        /// </summary>
        public Room CurrentRoom {
            get {
                Room room = null;
                for (int i = JoinedRooms.Count - 1; i >= 0; i--) {
                    Room r = JoinedRooms[i];
                    if (r.IsGame) continue;
                    room = r;
                    break;
                }
                return room;
            }
        }
        /// <summary>
        /// The mirror of CurrentRoom: the last-added game room, or null when the user is in no
        /// game.
        /// </summary>
        public Room CurrentGame {
            get {
                Room game = null;
                for (int i = JoinedRooms.Count - 1; i >= 0; i--) {
                    Room r = JoinedRooms[i];
                    if (!r.IsGame) continue;
                    game = r;
                    break;
                }
                return game;
            }
        }
        /// <summary>
        /// Returns a fresh array on each read, so callers cannot reorder _rooms, though the RoomVO
        /// objects themselves are shared.
        /// </summary>
        public RoomVO[] Rooms => _rooms.ToArray();
        public JoinAndPlayVO JoinAndPlayInfo { get; set; }
        /// <summary>
        /// Creates the list before subscribing, so no handler can run against a null JoinedRooms.
        /// </summary>
        [PostConstruct]
        public void PostConstruct() {
            JoinedRooms = new List<Room>();
            SmartFoxRoomJoin.AddListener(OnSmartFoxRoomJoin);
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxRoomGroupSubscribe.AddListener(OnSmartFoxRoomGroupSubscribe);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            SmartFoxRoomRemove.AddListener(OnSmartFoxRoomRemove);
            SmartFoxRoomGroupUnsubscribe.AddListener(OnSmartFoxRoomGroupUnsubscribe);
            SmartFoxConnectionLost.AddListener(OnSmartFoxConnectionLost);
        }
        /// <summary>
        /// The Contains check stops a room from being listed twice when a join and an own
        /// user-enter event both arrive.
        /// </summary>
        private void OnSmartFoxRoomJoin(Room room, BaseEvent e) {
            if (!JoinedRooms.Contains(room)) {
                JoinedRooms.Add(room);
            }
        }
        /// <summary>
        /// Enter events for other users are ignored; only the current user's own entry adds the
        /// room.
        /// </summary>
        private void OnSmartFoxUserEnterRoom(Room room, User user, BaseEvent e) {
            if (!SmartFoxService.IsItMe(user)) return;
            if (!JoinedRooms.Contains(room)) {
                JoinedRooms.Add(room);
            }
        }
        /// <summary>
        /// Treats the group id as a room name and adds that room only if the client already knows a
        /// room by that name.
        /// </summary>
        private void OnSmartFoxRoomGroupSubscribe(string id, Room[] rooms, BaseEvent e) {
            var room = SmartFoxService.Client.GetRoomByName(id);
            if (room == null) return;
            if (!JoinedRooms.Contains(room)) {
                JoinedRooms.Add(room);
            }
        }
        /// <summary>
        /// Only the current user's own exit drops the room; other users leaving change nothing
        /// here.
        /// </summary>
        private void OnSmartFoxUserExitRoom(Room room, User user, BaseEvent e) {
            if (!SmartFoxService.IsItMe(user)) return;
            JoinedRooms.Remove(room);
        }
        private void OnSmartFoxRoomRemove(Room room, BaseEvent e) {
            JoinedRooms.Remove(room);
        }
        /// <summary>
        /// Groups are matched by room name, which is how OnSmartFoxRoomGroupSubscribe added them.
        /// </summary>
        private void OnSmartFoxRoomGroupUnsubscribe(string id, BaseEvent e) {
            var room = JoinedRooms.Find(x => x.Name == id);
            if (room != null) {
                JoinedRooms.Remove(room);
            }
        }
        private void OnSmartFoxConnectionLost(string reason, BaseEvent e) {
            Reset();
        }
        /// <summary>
        /// Keeps the same JoinedRooms instance and leaves the invite block list untouched across
        /// reconnects.
        /// </summary>
        private void Reset() {
            JoinedRooms.Clear();
            JoinAndPlayInfo = null;
            _roomsMap.Clear();
            _rooms.Clear();
        }
        /// <summary>
        /// Compares by Id rather than by reference, so a different Room object with the same Id
        /// counts as joined.
        /// </summary>
        public bool IsJoined(Room room) {
            if (room == null) return false;
            return JoinedRooms.Find(x => x.Id == room.Id) != null;
        }
        /// <summary>
        /// Only sends the request and reads no reply; the catalogue changes only through SetRooms.
        /// </summary>
        public void RequestRooms() {
            var request = new ExtensionRequest("$GL", SFSObject.NewInstance());
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Merges rather than replaces. Known names are updated field by field on the existing
        /// object, new names are added to both collections, and entries missing from the input
        /// stay. With A stored and input [A', B], A takes A's new values in place, B is appended,
        /// and the list is sorted and dispatched. A name repeated within one input is added once
        /// and then updated by its later copy.
        /// </summary>
        public void SetRooms(RoomVO[] rooms) {
            foreach (var vo in rooms) {
                if (_roomsMap.ContainsKey(vo.Name)) {
                    _roomsMap[vo.Name].Index = vo.Index;
                    _roomsMap[vo.Name].MinEntry = vo.MinEntry;
                    _roomsMap[vo.Name].Title = vo.Title;
                    _roomsMap[vo.Name].BetRange = vo.BetRange;
                    _roomsMap[vo.Name].UserCount = vo.UserCount;
                } else {
                    _roomsMap.Add(vo.Name, vo);
                    _rooms.Add(vo);
                }
            }
            _rooms.Sort();
            SmartFoxRoomsUpdated.Dispatch(Rooms);
        }
        public RoomVO GetRoom(string name) {
            // Returns null for unknown names; the PlayNow and CreateGame overloads that take a
            // RoomVO then do nothing.
            return _roomsMap.ContainsKey(name) ? _roomsMap[name] : null;
        }
        public void SubscribeRoom(string name) {
            SubscribeRoomGroupRequest request = new SubscribeRoomGroupRequest(name);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void UnsubscribeRoom(string name) {
            UnsubscribeRoomGroupRequest request = new UnsubscribeRoomGroupRequest(name);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Announces the join before sending, with a null password.
        /// </summary>
        public void JoinRoom(string name) {
            SmartFoxJoinRoomStarted.Dispatch(name);
            var request = new JoinRoomRequest(name, null);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Tries three lookups in turn: the client's room by name, the client's joined rooms, then
        /// the local JoinedRooms. If none matches, the Room overload receives null and returns.
        /// </summary>
        public void LeaveRoom(string name) {
            var room = SmartFoxService.Client.GetRoomByName(name);
            if (room == null) {
                foreach (var r in SmartFoxService.Client.JoinedRooms) {
                    if (r.Name != name) continue;
                    room = r;
                    break;
                }
            }
            if (room == null) {
                foreach (var r in JoinedRooms) {
                    if (r.Name != name) continue;
                    room = r;
                    break;
                }
            }
            LeaveRoom(room);
        }
        /// <summary>
        /// Game rooms are refused here; LeaveGame is the only path that leaves them.
        /// </summary>
        public void LeaveRoom(Room room) {
            if (room == null || room.IsGame) return;
            LeaveRoomRequest request = new LeaveRoomRequest(room);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Does nothing while already in a game; the request carries no room, so the server chooses
        /// the match.
        /// </summary>
        public void PlayNow() {
            if (CurrentGame != null) return;
            var request = new ExtensionRequest("$PN", SFSObject.NewInstance());
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void PlayNow(string id) {
            RoomVO vo = GetRoom(id);
            PlayNow(vo);
        }
        /// <summary>
        /// If the client does not know the room or the user is not in it, the intent is stored and
        /// the group subscribed. Otherwise PlayNow() is sent at once.
        /// </summary>
        public void PlayNow(RoomVO vo) {
            if (vo == null) return;
            var room = SmartFoxService.Client.GetRoomByName(vo.Name);
            if (room == null || !IsJoined(room)) {
                JoinAndPlayInfo = new JoinAndPlayVO {
                    RoomName = vo.Name,
                    PlayNow = true
                };
                SubscribeRoom(vo.Name);
            } else {
                PlayNow();
            }
        }
        /// <summary>
        /// Same as the RoomVO overload, but the joined test alone decides, using IsJoined's Id
        /// match.
        /// </summary>
        public void PlayNow(Room room) {
            if (room == null) return;
            if (!IsJoined(room)) {
                JoinAndPlayInfo = new JoinAndPlayVO {
                    RoomName = room.Name,
                    PlayNow = true
                };
                SubscribeRoom(room.Name);
            } else {
                PlayNow();
            }
        }
        /// <summary>
        /// Requires a current non-game room other than the one named "lobby"; otherwise nothing is
        /// sent.
        /// </summary>
        public void CreateGame(ISFSObject settings) {
            if (CurrentRoom == null || CurrentRoom.Name == "lobby") return;
            var request = new ExtensionRequest("$CGR", settings);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void CreateGame(string id, ISFSObject settings) {
            RoomVO vo = GetRoom(id);
            CreateGame(vo, settings);
        }
        /// <summary>
        /// Unlike the Room overload, a null settings object is still stored or forwarded here.
        /// </summary>
        public void CreateGame(RoomVO vo, ISFSObject settings) {
            if (vo == null) return;
            var room = SmartFoxService.Client.GetRoomByName(vo.Name);
            if (room == null || !IsJoined(room)) {
                JoinAndPlayInfo = new JoinAndPlayVO {
                    RoomName = vo.Name,
                    Settings = settings
                };
                SubscribeRoom(vo.Name);
            } else {
                CreateGame(settings);
            }
        }
        public void CreateGame(Room room, ISFSObject settings) {
            if (room == null || settings == null) return;
            if (!IsJoined(room)) {
                JoinAndPlayInfo = new JoinAndPlayVO {
                    RoomName = room.Name,
                    Settings = settings
                };
                SubscribeRoom(room.Name);
            } else {
                CreateGame(settings);
            }
        }
        /// <summary>
        /// room must not be null; non-game rooms are ignored.
        /// </summary>
        public void JoinGame(Room room, int slot = -1) {
            if (!room.IsGame) return;
            JoinGame(room.Name, slot);
        }
        /// <summary>
        /// A slot of zero or below joins as spectator and omits slotId. The default -1 gives
        /// isSpectator true, while slot 3 gives isSpectator false and slotId 3. Nothing is sent
        /// while already in a game.
        /// </summary>
        public void JoinGame(string id, int slot = -1) {
            if (CurrentGame != null) return;
            var sfs = SFSObject.NewInstance();
            sfs.PutUtfString("roomId", id);
            sfs.PutBool("isSpectator", slot <= 0);
            if (slot > 0) {
                sfs.PutInt("slotId", slot);
            }
            SmartFoxJoinRoomStarted.Dispatch(id);
            var request = new ExtensionRequest("$JR", sfs);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Makes no local check of game membership or slot range; only the server can refuse.
        /// </summary>
        public void SpectatorToPlayer(int slot) {
            var sfs = SFSObject.NewInstance();
            sfs.PutInt("slotId", slot);
            var request = new ExtensionRequest("$STP", sfs);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void LeaveGame() {
            if (CurrentGame == null) return;
            LeaveGame(CurrentGame);
        }
        public void LeaveGame(string id) {
            var room = SmartFoxService.Client.GetRoomByName(id);
            if (room == null) return;
            LeaveGame(room);
        }
        /// <summary>
        /// Only game rooms are left here; LeaveRoom refuses them.
        /// </summary>
        public void LeaveGame(Room room) {
            if (room == null || !room.IsGame) return;
            LeaveRoomRequest request = new LeaveRoomRequest(room);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Names are matched with ordinary string equality, so case matters.
        /// </summary>
        public bool CanInvite(User user) {
            return !_inviteBlockedUsers.Contains(user.Name);
        }
        public void AddToInviteBlocked(User user) {
            if (!_inviteBlockedUsers.Contains(user.Name))
                _inviteBlockedUsers.Add(user.Name);
        }
        public void RemoveFromInviteBlocked(User user) {
            _inviteBlockedUsers.Remove(user.Name);
        }
        /// <summary>
        /// The room name travels in the invitation parameters, and the 10 is the invitee's answer
        /// time in seconds.
        /// </summary>
        public void InviteToGame(Room game, User user) {
            var sfs = SFSObject.NewInstance();
            sfs.PutUtfString("roomName", game.Name);
            var request = new InviteUsersRequest(new List<object> {user}, 10, sfs);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Accepting always unblocks the inviter. Refusing blocks them unless block is false.
        /// Either way the reply sends back the room name taken from the invitation's own
        /// parameters.
        /// </summary>
        public void InviteReply(Invitation invitation, InvitationReply reply, bool block = true) {
            if (reply == InvitationReply.ACCEPT) {
                _inviteBlockedUsers.Remove(invitation.Inviter.Name);
            } else if (block && !_inviteBlockedUsers.Contains(invitation.Inviter.Name)) {
                _inviteBlockedUsers.Add(invitation.Inviter.Name);
            }
            var sfs = SFSObject.NewInstance();
            sfs.PutUtfString("roomName", invitation.Params.GetUtfString("roomName"));
            var request = new InvitationReplyRequest(invitation, reply, sfs);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void PauseGame(bool status) {
            if (CurrentGame == null) return;
            PauseGame(status, CurrentGame);
        }
        /// <summary>
        /// The request is addressed to the game room itself rather than to the zone.
        /// </summary>
        public void PauseGame(bool status, Room game) {
            if (game == null) return;
            var sfs = SFSObject.NewInstance();
            sfs.PutBool("isPause", status);
            var request = new ExtensionRequest("$GP", sfs, game);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void StartGame() {
            if (CurrentGame == null) return;
            StartGame(CurrentGame);
        }
        /// <summary>
        /// Finds the user's own seat by checking seats 1 to MaxUsers against the user's own name.
        /// With MaxUsers 4 and the user in seat 3, slotId is 3. A spectator finds no seat, slot
        /// stays -1, and nothing is sent.
        /// </summary>
        public void StartGame(Room game) {
            if (game == null) return;
            var slot = -1;
            for (var i = 1; i <= game.MaxUsers; i++) {
                if (GameRoomHelper.Seat(game, i).UserId != SmartFoxService.Me.Name) continue;
                slot = i;
                break;
            }
            if (slot <= 0) return;
            var sfs = SFSObject.NewInstance();
            sfs.PutInt("slotId", slot);
            var request = new ExtensionRequest("$SG", sfs, game);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void KickUser(User user) {
            KickUser(user.Name);
        }
        /// <summary>
        /// Sends only the target's name; there is no local check on who may kick.
        /// </summary>
        public void KickUser(string id) {
            var sfs = SFSObject.NewInstance();
            sfs.PutUtfString("userName", id);
            var request = new ExtensionRequest("$KUFG", sfs);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
        public void VoteKick(User user, bool response) {
            VoteKick(user.Name, response);
        }
        /// <summary>
        /// Casts this user's yes or no vote on kicking the named user.
        /// </summary>
        public void VoteKick(string id, bool response) {
            var sfs = SFSObject.NewInstance();
            sfs.PutBool("response", response);
            sfs.PutUtfString("userName", id);
            var request = new ExtensionRequest("$KU", sfs);
            SmartFoxService.Send(request, SmartFoxQueueType.NONE);
        }
    }
}
