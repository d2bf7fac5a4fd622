/*
 * Lobby and game-room contract over SmartFox: it exposes joined rooms, the current room and game,
 * a RoomVO list and join-and-play info, and offers subscribe, join, leave, create, play-now,
 * invite, pause, start and kick calls. Most calls are overloads taking a SmartFox Room, a RoomVO,
 * or a string name or id.
 */
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using System.Collections.Generic;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IRoomService
    {
        List<Room> JoinedRooms { get; }
        Room CurrentRoom { get; }
        Room CurrentGame { get; }
        RoomVO[] Rooms { get; }
        JoinAndPlayVO JoinAndPlayInfo { get; set; }
        bool IsJoined(Room room);
        void RequestRooms();
        void SetRooms(RoomVO[] rooms);
        RoomVO GetRoom(string name);
        void SubscribeRoom(string name);
        void UnsubscribeRoom(string name);
        void JoinRoom(string name);
        void LeaveRoom(string name);
        void LeaveRoom(Room room);
        void CreateGame(ISFSObject settings);
        void CreateGame(string id, ISFSObject settings);
        void CreateGame(RoomVO vo, ISFSObject settings);
        void CreateGame(Room room, ISFSObject settings);
        /// <summary>
        /// slot defaults to -1 in both JoinGame forms.
        /// </summary>
        void JoinGame(Room room, int slot = -1);
        void JoinGame(string id, int slot = -1);
        void SpectatorToPlayer(int slot);
        void LeaveGame(Room room);
        void LeaveGame(string id);
        /// <summary>
        /// LeaveGame and PlayNow also have forms with no argument.
        /// </summary>
        void LeaveGame();
        void PlayNow();
        void PlayNow(string id);
        void PlayNow(RoomVO vo);
        void PlayNow(Room room);
        /// <summary>
        /// CanInvite sits beside adding to and removing from an invite-blocked set of users.
        /// </summary>
        bool CanInvite(User user);
        void AddToInviteBlocked(User user);
        void RemoveFromInviteBlocked(User user);
        void InviteToGame(Room game, User user);
        void InviteReply(Invitation invitation, InvitationReply reply, bool block = true);
        void PauseGame(bool status);
        void PauseGame(bool status, Room game);
        void StartGame();
        void StartGame(Room game);
        void KickUser(User user);
        void KickUser(string id);
        /// <summary>
        /// VoteKick takes a bool response, by User or id.
        /// </summary>
        void VoteKick(User user, bool response);
        void VoteKick(string id, bool response);
    }
}
