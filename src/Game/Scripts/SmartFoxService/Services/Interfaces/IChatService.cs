/*
 * Chat contract: messages and vibrations go to a RoomVO, SmartFox Room, User or user id, and each
 * send returns a ChatSendResult. Private conversations are PrivateChatVO values in a dictionary
 * keyed by string, fetched by User or id.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IChatService
    {
        ChatSendResult Send(RoomVO room, string message);
        ChatSendResult Send(Room room, string message);
        ChatSendResult Send(User user, string message);
        ChatSendResult Send(string userId, string message);
        ChatSendResult SendVibration(User user);
        ChatSendResult SendVibration(string id);
        Dictionary<string, PrivateChatVO> GetPrivateChats();
        PrivateChatVO GetPrivateChat(User user);
        PrivateChatVO GetPrivateChat(string id);
        /// <summary>
        /// data is optional extra SFS data, null by default.
        /// </summary>
        void AddPrivateChat(User from, User to, string message, ISFSObject data = null);
        void ClearChat(User user);
        void ClearChat(string id);
        void ClearChats();
    }
}
