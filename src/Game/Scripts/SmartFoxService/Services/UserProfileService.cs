/*
 * Sends profile, block, friend and VIP requests to the server extension and turns the replies into
 * promises and signals. Get hands every caller its own promise, queued per user id in _promises.
 * It only sends a request when the id is not already in _loading, so concurrent lookups share one
 * round trip. Replies arrive through the extension response listener that PostConstruct registers.
 * A GetUserInfo reply resolves every queued promise for its userId, a BlockUser reply becomes a
 * UserBlocked dispatch, and a VipStatus reply updates the shared VIPStatus object. Losing the
 * connection empties both collections.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Game.Scripts.SmartFoxService.Services
{
    class UserProfileService : IUserProfileService
    {
        /// <summary>
        /// Ids with a GetUserInfo request in flight; an id is removed when its reply arrives.
        /// </summary>
        private List<string> _loading = new List<string>();
        /// <summary>
        /// Promises waiting on each id, kept in the order Get was called.
        /// </summary>
        private Dictionary<string, List<IPromise<UserProfileVO>>> _promises = new Dictionary<string, List<IPromise<UserProfileVO>>>();

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public SmartFoxExtensionResponseSignal SmartFoxExtensionResponse { get; set; }

        [Inject]
        public UserBlockedSignal UserBlocked { get; set; }

        [Inject]
        public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }

        [Inject]
        public VIPStatusReceivedSignal VIPStatusReceived { get; set; }

        /// <summary>
        /// One instance for the service's lifetime, mutated in place, so holders of an earlier
        /// reference see later replies.
        /// </summary>
        public VIPStatusVO VIPStatus { get; private set; }

        [PostConstruct]
        public void PostConstruct()
        {
            VIPStatus = new VIPStatusVO()
            {
                Status = false
            };

            SmartFoxExtensionResponse.AddListener(OnSmartFoxExtensionResponse);
            SmartFoxConnectionLost.AddListener(OnSmartFoxConnectionLost);
        }

        private void OnSmartFoxConnectionLost(string reason, BaseEvent e)
        {
            Reset();
        }

        /// <summary>
        /// Promises already handed out are dropped here and never dispatched.
        /// </summary>
        private void Reset()
        {
            _loading.Clear();
            _promises.Clear();
        }

        public IPromise<UserProfileVO> Get(User user)
        {
            return Get(user.Name);
        }

        public IPromise<UserProfileVO> Get(string id)
        {

            var promise = new Promise<UserProfileVO>();

            if (!_promises.ContainsKey(id))
            {
                _promises.Add(id, new List<IPromise<UserProfileVO>>());
            }
            _promises[id].Add(promise);

            // Example: calling Get("a") twice before any reply. The first call queues p1 and
            // sends; the second queues p2, finds "a" loading and returns, and the single reply
            // dispatches both.
            if (_loading.IndexOf(id) > -1)
            {
                return promise;
            }

            _loading.Add(id);
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString("userName", id);
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.GetUserInfo, data), SmartFoxQueueType.NONE);
            return promise;
        }

        public void Block(User user, bool status = true)
        {
            Block(user.Name, status);
        }

        /// <summary>
        /// Only sends; the outcome arrives later as a BlockUser response. true maps to add, false
        /// to remove.
        /// </summary>
        public void Block(string id, bool status = true)
        {

            ISFSObject data = new SFSObject();
            data.PutUtfString("blockedId", id);
            data.PutUtfString("status", status ? "add" : "remove");
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.BlockUser, data), SmartFoxQueueType.NONE);
        }

        public void AddFriend(User user, bool status = true)
        {
            AddFriend(user.Name, status);
        }

        /// <summary>
        /// Here status selects the type field, while the status field is always request.
        /// </summary>
        public void AddFriend(string id, bool status = true)
        {

            ISFSObject data = new SFSObject();
            data.PutUtfString("receiverId", id);
            data.PutUtfString("status", "request");
            data.PutUtfString("type", status ? "add" : "remove");
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.FriendRequest, data), SmartFoxQueueType.NONE);
        }

        public void AcceptFriendRequest(User user)
        {
            AcceptFriendRequest(user.Name);
        }

        /// <summary>
        /// Marks the message as a response, naming this client's user as sender and id as receiver.
        /// </summary>
        public void AcceptFriendRequest(string id)
        {

            ISFSObject data = new SFSObject();
            data.PutUtfString("status", "response");
            data.PutUtfString("senderId", SmartFoxService.Me.Name);
            data.PutUtfString("receiverId", id);
            data.PutUtfString("type", "add");
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.FriendRequest, data), SmartFoxQueueType.NONE);
        }

        public void RequestVIPStatus()
        {
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.VipStatus, SFSObject.NewInstance()), SmartFoxQueueType.NONE);
        }

        private void OnSmartFoxExtensionResponse(string cmd, ISFSObject parameters, BaseEvent e)
        {
            switch (cmd)
            {
                case SmartFoxExtensionCommands.GetUserInfo:

                    UserProfileVO vo = new UserProfileVO(parameters);
                    // A reply without a userId cannot be matched to waiting promises, so it is
                    // ignored.
                    if (string.IsNullOrEmpty(vo.UserId))
                    {
                        return;
                    }
                    // The key comes from the reply, so it must equal the string passed to Get
                    // exactly.
                    _loading.Remove(vo.UserId);
                    // No entry remains if Reset ran after the request was sent.
                    if (!_promises.ContainsKey(vo.UserId))
                    {
                        return;
                    }
                    for (int i = 0; i < _promises[vo.UserId].Count; i++)
                    {
                        _promises[vo.UserId][i].Dispatch(vo);
                    }
                    // Removing the entry lets the next Get for this id send a new request.
                    _promises[vo.UserId].Clear();
                    _promises.Remove(vo.UserId);
                    break;

                case SmartFoxExtensionCommands.BlockUser:
                    string blocker = parameters.GetUtfString("blocker");
                    string blocked = parameters.GetUtfString("blocked");
                    int blockType = parameters.GetInt("blockType");
                    // Picks the other party: if this user was the one blocked, the blocker's id is
                    // dispatched, otherwise the blocked id. Example: blocker x with blocked equal
                    // to my name gives x.
                    string id = blocked;
                    if (blocked == SmartFoxService.Me.Name)
                    {
                        id = blocker;
                    }

                    UserBlocked.Dispatch(id, blockType);
                    break;

                case SmartFoxExtensionCommands.VipStatus:
                    bool isVIP = parameters.GetBool("isVip");
                    string expirationDate = parameters.GetUtfString("fd");

                    VIPStatus.Status = isVIP;
                    VIPStatus.Date = expirationDate;
                    VIPStatusReceived.Dispatch(VIPStatus);

                    break;

            }
        }
    }
}
