using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;

namespace Assets.Game.Scripts.SmartFoxService.Services
{
    //Admin türündeki kullanıcılara verilmiş yetkilere ilişkin bir implementasyon sağlar.
    internal class AdminService : IAdminService
    {
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public SmartFoxExtensionResponseSignal SmartFoxExtensionResponse { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }

        /// <summary>
        /// Each request that expects a reply keeps its promise in a list of its own. A reply
        /// carries only its command name, so every promise waiting on that command gets the same
        /// reply payload.
        /// </summary>
        private readonly List<IPromise<ISFSObject>> _marqueePromises = new List<IPromise<ISFSObject>>();
        private readonly List<IPromise<ISFSObject>> _userPromises = new List<IPromise<ISFSObject>>();
        private readonly List<IPromise<ISFSObject>> _sameIPUserListPromises = new List<IPromise<ISFSObject>>();
        private readonly List<IPromise<ISFSObject>> _sameNameUserListPromises = new List<IPromise<ISFSObject>>();

        /// <summary>
        /// The listener is attached once, after injection. Without it no promise in the four lists
        /// would ever be dispatched.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            SmartFoxExtensionResponse.AddListener(OnSmartFoxExtensionResponse);
        }
        /// <summary>
        /// <para>Sunucuya <c>$KAU</c> komutunu gönderir. Bu komutun parametre objesine <c>"isUpdate" -> isUpdate</c> olarak eklenir.</para>
        /// </summary>
        /// <param name="isUpdate">Bu komutun parametre objesine eklenecek.</param>
        public void KickAllUsers(bool isUpdate = false)
        {
            // This command only tells the server to act. Nothing here waits for a reply, and the
            // server decides what "isUpdate" changes.
            SFSObject data = SFSObject.NewInstance();
            data.PutBool("isUpdate", isUpdate);
            SmartFoxService.Send(new ExtensionRequest("$KAU", data), SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// <para>Sunucuya <c>$CGC</c> komutunu gönderir.</para>
        /// </summary>
        public void ClearRoomChat()
        {
            SmartFoxService.Send(new ExtensionRequest("$CGC", SFSObject.NewInstance()), SmartFoxQueueType.NONE);
        }
        /// <returns>Mevcut odanın değişken değeri <c>chatStatus</c> true veya false.</returns>
        public bool GetRoomChatActive()
        {
            // If there is no current room, or the room has no "chatStatus" variable, this reports
            // chat as inactive. CanChatWith(Room) treats the same missing cases as not blocked, so
            // the two checks disagree when the variable is absent.
            return RoomService.CurrentRoom != null && RoomService.CurrentRoom.GetVariable("chatStatus") != null && RoomService.CurrentRoom.GetVariable("chatStatus").GetBoolValue();
        }
        /// <summary>
        /// <para>Sunucuya <c>$EGC</c> komutunu gönderir. Bu komutun parametre objesine <c>"chatStatus" -> status</c> olarak eklenir.</para>
        /// </summary>
        /// <param name="status">Bu komutun parametre objesine eklenecek.</param>
        public void SetRoomChatActive(bool status = true)
        {
            // The requested state is sent rather than toggled on the client. The room variable
            // read by GetRoomChatActive changes only when the server updates it.
            SFSObject data = SFSObject.NewInstance();
            data.PutBool("chatStatus", status);
            SmartFoxService.Send(new ExtensionRequest("$EGC", data), SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// <para>Sunucuya <c>$SUS</c> komutunu gönderir. Bu komutun parametre objesine <c>"isVisible" -> isVisible == true ? 1 : 0</c> olarak eklenir.</para>
        /// </summary>
        /// <param name="isVisible">Bu komutun parametre objesine eklenecek.</param>
        public void SetVisible(bool isVisible = false)
        {
            SFSObject data = SFSObject.NewInstance();
            // Visibility goes out as an int, 1 or 0, not as a bool. The same 1/0 encoding is used
            // for "s" in VerifyMarqueeMessage.
            data.PutInt("isVisible", isVisible ? 1 : 0);
            SmartFoxService.Send(new ExtensionRequest("$SUS", data), SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// <para>Sunucuya <c>$GTM</c> komutunu gönderip yanıtını promise'e besleyip geri döndürür.</para>
        /// </summary>
        public IPromise<ISFSObject> GetMarqueeMessages()
        {
            Promise<ISFSObject> promise = new Promise<ISFSObject>();
            // The promise is registered before the send, so the listener can find it when the
            // reply arrives. If two calls are made before the reply, both promises get the first
            // "$GTM" payload.
            _marqueePromises.Add(promise);
            SmartFoxService.Send(new ExtensionRequest("$GTM", SFSObject.NewInstance()), SmartFoxQueueType.NONE);
            return promise;
        }
        /// <summary>
        /// Sunucuya <c>$VTM</c> komutunu gönderir. Bu komutun parametre objesine <c>"id" -> id ve "s" -> status == true ? 1 : 0</c> olarak eklenir.
        /// </summary>
        /// <param name="id">Bu komutun parametre objesine eklenecek.</param>
        /// <param name="status">Bu komutun parametre objesine eklenecek.</param>
        public void VerifyMarqueeMessage(int id, bool status)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutInt("id", id);
            data.PutInt("s", status ? 1 : 0);
            SmartFoxService.Send(new ExtensionRequest("$VTM", data), SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// Sunucuya <c>$GUCS</c> komutunu gönderip yanıtını promise'e besleyip geri döndürür. Bu komutun parametre objesine <c>"name" -> name</c> olarak eklenir.
        /// </summary>
        /// <param name="name">Bu komutun parametre objesine eklenecek.</param>
        public IPromise<ISFSObject> GetUserDetails(string name)
        {
            // The name is not kept with the promise. If several lookups are pending and one
            // "$GUCS" reply arrives, every pending caller receives that one result, whichever name
            // it asked for.
            Promise<ISFSObject> promise = new Promise<ISFSObject>();
            _userPromises.Add(promise);
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("name", name);
            SmartFoxService.Send(new ExtensionRequest("$GUCS",data), SmartFoxQueueType.NONE);
            return promise;
        }
        /// <summary>
        /// Sunucuya <c>$GOP</c> komutunu gönderir. Bu komutun parametre objesine <c>"name" -> name ve "num" -> level</c> olarak eklenir.
        /// </summary>
        /// <param name="name">Bu komutun parametre objesine eklenecek.</param>
        /// <param name="level">Bu komutun parametre objesine eklenecek.</param>
        public void UpdatePrivilegeLevel(string name, int level)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("name", name);
            data.PutInt("num", level);
            SmartFoxService.Send(new ExtensionRequest("$GOP", data), SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// <para>Sunucuya <c>$RBU</c> komutunu gönderir. Bu komutun parametre objesine <c>"name" -> adminName</c> olarak eklenir.</para>
        /// </summary>
        /// <param name="adminName">Bu komutun parametre objesine eklenecek.</param>
        public void BulkUnban(string adminName)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("name", adminName);
            SmartFoxService.Send(new ExtensionRequest("$RBU", data), SmartFoxQueueType.NONE);
        }
        /// <summary>
        /// <para>Sunucuya <c>$SIU</c> komutunu gönderip yanıtını promise'e besleyip geri döndürür. Bu komutun parametre objesine <c>"name" -> name</c> olarak eklenir.</para>
        /// </summary>
        /// <param name="name">Bu komutun parametre objesine eklenecek.</param>
        public IPromise<ISFSObject> ListUsersWithSameIP(string name)
        {
            // Same rule as the other lookups: pending callers are not matched to the name they
            // sent, and one "$SIU" reply resolves all of them.
            var promise = new Promise<ISFSObject>();
            _sameIPUserListPromises.Add(promise);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("name", name);
            SmartFoxService.Send(new ExtensionRequest("$SIU", data), SmartFoxQueueType.NONE);
            return promise;
        }
        /// <summary>
        /// <para>Sunucuya <c>$LSU</c> komutunu gönderip yanıtını promise'e besleyip geri döndürür. Bu komutun parametre objesine <c>"name" -> name</c> olarak eklenir.</para>
        /// </summary>
        /// <param name="name">Bu komutun parametre objesine eklenecek.</param>
        public IPromise<ISFSObject> ListUsersWithSameName(string name)
        {
            var promise = new Promise<ISFSObject>();
            _sameNameUserListPromises.Add(promise);

            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("name", name);
            SmartFoxService.Send(new ExtensionRequest("$LSU", data), SmartFoxQueueType.NONE);

            return promise;
        }
        /// <summary>
        /// Commands not listed here are ignored, so every promise list must have a matching branch.
        /// Without one, its promises stay pending forever.
        /// </summary>
        private void OnSmartFoxExtensionResponse(string cmd, ISFSObject parameters, BaseEvent e)
        {
            if (cmd == "$GTM")
            {
                // The list is copied and cleared before dispatching. A callback that starts a new
                // "$GTM" request then adds to a fresh list, and that new promise waits for the
                // next reply instead of receiving this one or changing the list during the loop.
                List<IPromise<ISFSObject>> list = new List<IPromise<ISFSObject>>(_marqueePromises);
                _marqueePromises.Clear();
                foreach (IPromise<ISFSObject> promise in list)
                {
                    promise.Dispatch(parameters);
                }
            }
            else if (cmd == "$GUCS")
            {
                // Copied and cleared for the same reason as the "$GTM" branch: new requests made
                // from a callback wait for their own reply.
                var list = new List<IPromise<ISFSObject>>(_userPromises);
                _userPromises.Clear();
                foreach (var promise in list)
                {
                    promise.Dispatch(parameters);
                }
            }
            else if (cmd == "$SIU")
            {
                // Copied and cleared for the same reason as the "$GTM" branch.
                var list = new List<IPromise<ISFSObject>>(_sameIPUserListPromises);
                _sameIPUserListPromises.Clear();
                foreach (var promise in list)
                {
                    promise.Dispatch(parameters);
                }
            }
            else if (cmd == "$LSU")
            {
                // Copied and cleared for the same reason as the "$GTM" branch.
                var list = new List<IPromise<ISFSObject>>(_sameNameUserListPromises);
                _sameNameUserListPromises.Clear();
                foreach (var promise in list)
                {
                    promise.Dispatch(parameters);
                }
            }
        }
    }
}
