using System.Collections.Generic;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Game.Scripts.SmartFoxService.Services
{
    //Chat işlemlerine ilişkin implementasyon içerir.
    internal class ChatService : IChatService
    {
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public PrivateMessageSignal PrivateMessage { get; set; }
        [Inject]
        public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }

        /// <summary>
        /// The key is the other party's user name, never the local user's. A reply from someone
        /// already in the dictionary is added to the existing conversation.
        /// </summary>
        private readonly Dictionary<string, PrivateChatVO> _privateChats = new Dictionary<string, PrivateChatVO>();

        [PostConstruct]
        public void PostConstruct()
        {
            // Private conversations are kept only in memory. A lost connection clears them all, so
            // they are not carried into a new session.
            SmartFoxConnectionLost.AddListener(OnSmartFoxConnectionLost);
        }

        private void OnSmartFoxConnectionLost(string reason, BaseEvent e)
        {
            Reset();
        }
        private void Reset()
        {
            _privateChats.Clear();
        }
        /// <summary>
        /// <para>Chat ekranında oyuncunun ismine renk, chat mesajının hangi renk ve fonttta hazırlanacağı gibi özelleştirmelerin ekleneceği fonksiyondur. Bu özelliği kullanabilmesi için oyuncunun üye olması gerekmektedir.</para>
        /// </summary>
        /// <param name="data">Oyuncunun chat renk-font özelleştirmeleri bu fonksiyon içerisinde data objesine eklenir.</param>
        private void AddCustomizationInfo(ISFSObject data)
        {
            // Only VIP users can use their own font and colours. Everyone else always sends the
            // fixed defaults, so all three keys are present in every message.
            if (UserHelper.IsVIP(SmartFoxService.Me))
            {
                data.PutUtfString("fontType", SmartFoxService.Settings.Font);
                data.PutUtfString("color", SmartFoxService.Settings.Color);
                data.PutUtfString("nickColor", SmartFoxService.Settings.NickColor);
            }
            else
            {
                data.PutUtfString("fontType", "Myriad Web Pro");
                data.PutUtfString("color", "#000000");
                data.PutUtfString("nickColor", "#000000");
            }
        }
        /// <summary>
        /// The checks run in order and the first failure is returned. An OP skips every check,
        /// including a disabled room chat. The room argument is not read: the chatStatus check
        /// looks at RoomService.CurrentRoom, so it may be testing a different room than the one
        /// being messaged.
        /// </summary>
        private ChatSendResult CanChatWith(Room room)
        {
            if (PrivilegeCapabilities.IsOP(SmartFoxService.Me))
                return ChatSendResult.Sent;
            if (RoomService.CurrentRoom != null && RoomService.CurrentRoom.GetVariable("chatStatus") != null && !RoomService.CurrentRoom.GetVariable("chatStatus").GetBoolValue())
            {
                return ChatSendResult.AdminBlocked;
            }
            if (UserHelper.IsChatRoomSilenced(SmartFoxService.Me) || UserHelper.IsChatAllSilenced(SmartFoxService.Me))
            {
                return ChatSendResult.AdminBlockedYou;
            }
            // Non-VIP users need at least 30 played games. For example, 29 games returns GameLimit
            // and 30 passes.
            if (!UserHelper.IsVIP(SmartFoxService.Me) && UserHelper.PlayedGames(SmartFoxService.Me) < 30)
            {
                return ChatSendResult.GameLimit;
            }
            return ChatSendResult.Sent;
        }
        /// <summary>
        /// The order of checks decides which reason the caller sees. For example, a user who is
        /// silenced everywhere and also blocked gets AdminBlockedYou, not Blocked. If either side
        /// is an OP, every restriction is skipped, including the user's own private-chat setting.
        /// </summary>
        private ChatSendResult CanChatWith(User user)
        {
            if (PrivilegeCapabilities.IsOP(SmartFoxService.Me) || PrivilegeCapabilities.IsOP(user))
                return ChatSendResult.Sent;
            // Private chat works only when this setting is exactly 1; any other value disables it.
            if (SmartFoxService.Settings.PrivateChat != 1)
            {
                return ChatSendResult.Disabled;
            }
            if (UserHelper.IsChatAllSilenced(SmartFoxService.Me))
            {
                return ChatSendResult.AdminBlockedYou;
            }
            if (UserHelper.IsBlocked(SmartFoxService.Me, user))
            {
                return ChatSendResult.Blocked;
            }
            if (UserHelper.IsBlocked(user, SmartFoxService.Me))
            {
                return ChatSendResult.BlockedFrom;
            }
            if (!UserHelper.IsVIP(SmartFoxService.Me) && UserHelper.PlayedGames(SmartFoxService.Me) < 30)
            {
                return ChatSendResult.GameLimit;
            }
            // Room number 0 counts as not being in a game. Two users who both have 0 are therefore
            // not treated as being in the same game.
            if (UserHelper.RoomNo(SmartFoxService.Me) != 0 && UserHelper.RoomNo(SmartFoxService.Me) == UserHelper.RoomNo(user))
            {
                return ChatSendResult.SameGame;
            }
            return ChatSendResult.Sent;
        }
        /// <summary>
        /// <para>Mesaj gönderen kişinin ismine renk, chat mesajının hangi renk ve fonttta hazırlanacağı gibi özelleştirmelerin yapılıp sunucuya iletildiği methoddur. Bu özelliği kullanabilmesi için kullanıcının üyeliği olmalıdır.</para>
        /// Eğer kullanıcı admin statüsündeyse mesajı gönderim durumunu <c>ChatSendResult.Sent</c> olarak geri döndürüyor.
        /// Eğer oda chat'i yasaklanmışsa geriye <c>ChatSendResult.AdminBlocked</c> döndürüyor.
        /// Eğer kullanıcı oda veya genel chatten yasaklanmışsa geriye <c>ChatSendResult.AdminBlockedYou</c> döndürüyor.
        /// Eğer kullanıcı üye değilse ve 30'dan az oyun oynamışsa geriye <c>ChatSendResult.GameLimit</c> döndürüyor.
        /// Eğer kullanıcı mesaj gönderim kontrolünden geçerse mesajı gönderip durumu <c>ChatSendResult.Sent</c> olarak geri döndürüyor.
        /// </summary>
        /// <param name="room">Mesajın gönderileceği oda.</param>
        /// <param name="message">Chat mesajı.</param>
        /// <returns><c>ChatSendResult</c> tipinde cevap geri döndürülür.</returns>
        public ChatSendResult Send(Room room, string message)
        {
            ChatSendResult result = CanChatWith(room);
            if (result != ChatSendResult.Sent)
            {
                return result;
            }

            SFSObject data = SFSObject.NewInstance();
            AddCustomizationInfo(data);
            // Only non-game rooms are marked "static". Messages to game rooms carry no "roomType"
            // key.
            if (!room.IsGame)
            {
                data.PutUtfString("roomType", "static");
            }
            SmartFoxService.Send(new PublicMessageRequest(message, data, room), SmartFoxQueueType.NONE);

            return result;
        }
        /// <summary>
        /// <para>Oda isminin <c>SmartFoxService</c> istemcisinde aranıp bulunan odaya <c>Send(Room, string)</c> methodunun çağırılarak mesajın gönderildiği methoddur. Oda bulunamazsa <c>ChatSendResult.None</c> döndürür.</para>
        /// </summary>
        /// <param name="roomVO">Oda bilgisi.</param>
        /// <param name="message">Chat mesajı.</param>
        public ChatSendResult Send(RoomVO roomVO, string message)
        {
            // The room is looked up by name in the client's known rooms. If it is not found, the
            // call returns None without running any checks.
            Room room = SmartFoxService.Client.GetRoomByName(roomVO.Name);
            if (room == null)
            {
                return ChatSendResult.None;
            }

            return Send(room, message);
        }
        /// <summary>
        /// <para>Mesaj gönderen kişinin ismine renk, chat mesajının hangi renk ve fonttta hazırlanacağı gibi özelleştirmelerin yapılıp kullanıcıya iletildiği methoddur. Bu özelliği kullanabilmesi için kullanıcının üyeliği olmalıdır.</para>
        /// Eğer mesaj gönderen kişi ya da alıcı admin statüsündeyse mesaj gönderim durumunu <c>ChatSendResult.Sent</c> olarak geri döndürüyor.
        /// Eğer özel chat ayarı kapalıysa geriye <c>ChatSendResult.Disabled</c> döndürüyor.
        /// Eğer kullanıcı genel chatten yasaklanmışsa geriye <c>ChatSendResult.AdminBlockedYou</c> döndürüyor.
        /// Eğer kullanıcı alıcıyı engellemişse geriye <c>ChatSendResult.Blocked</c>, alıcı kullanıcıyı engellemişse <c>ChatSendResult.BlockedFrom</c> döndürüyor.
        /// Eğer kullanıcı üye değilse ve 30'dan az oyun oynamışsa geriye <c>ChatSendResult.GameLimit</c> döndürüyor.
        /// Eğer iki kullanıcı aynı oyundaysa geriye <c>ChatSendResult.SameGame</c> döndürüyor.
        /// Eğer kullanıcı mesaj gönderim kontrolünden geçerse mesajı gönderip durumu <c>ChatSendResult.Sent</c> olarak geri döndürüyor.
        /// </summary>
        /// <param name="user">Mesajın gönderileceği kullanıcı.</param>
        /// <param name="message">Chat mesajı.</param>
        /// <returns><c>ChatSendResult</c> tipinde cevap geri döndürülür.</returns>
        public ChatSendResult Send(User user, string message)
        {
            ChatSendResult result = CanChatWith(user);
            if (result != ChatSendResult.Sent)
            {
                return result;
            }

            SFSObject data = SFSObject.NewInstance();
            AddCustomizationInfo(data);
            // The message is added to the local history only after the send request has been
            // issued, and only if the checks passed. It is not added if the server later rejects
            // it.
            SmartFoxService.Send(new PrivateMessageRequest(message, user.Id, data), SmartFoxQueueType.NONE);

            AddPrivateChat(SmartFoxService.Me, user, message);
            return result;
        }
        /// <summary>
        /// <para>Mesajın gönderileceği kullanıcının KullanıcıAdı daha sonra asıl <c>Send</c> methodunun çağırılacağı methoddur.</para>
        /// </summary>
        /// <param name="userId">Kullanıcı adı.</param>
        /// <param name="message">Chat mesajı.</param>
        /// <returns><c>ChatSendResult</c> tipinde cevap geri döndürülür.</returns>
        public ChatSendResult Send(string userId, string message)
        {
            // Despite the parameter name, the lookup is by user name. Only users the client
            // currently knows can be found.
            User user = SmartFoxService.Client.UserManager.GetUserByName(userId);
            if (user == null)
            {
                return ChatSendResult.None;
            }

            return Send(user, message);
        }
        /// <summary>
        /// <para>Belirtilen kullanıcıya titreşim gönderen methoddur. Gönderim için özel mesajla aynı kontroller uygulanır.</para>
        /// Eğer kontrollerden geçilirse sunucuya <c>$V</c> komutu gönderilir, özel sohbete bir kayıt eklenir ve durum <c>ChatSendResult.Sent</c> olarak geri döndürülür.
        /// </summary>
        /// <param name="user">Titreşimin gönderileceği kullanıcı.</param>
        /// <returns><c>ChatSendResult</c> tipinde cevap geri döndürülür.</returns>
        public ChatSendResult SendVibration(User user)
        {
            ChatSendResult result = CanChatWith(user);
            if (result != ChatSendResult.Sent)
            {
                return result;
            }
            
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("receiver", user.Name);
            SmartFoxService.Send(new ExtensionRequest("$V", data), SmartFoxQueueType.NONE);
            // The nudge is recorded in the chat history as a fixed text message from the local
            // user.
            AddPrivateChat(SmartFoxService.Me, user, "titreşim gönderdi.");
            return result;
        }
        /// <summary>
        /// <para>Titreşimin gönderileceği kullanıcının KullanıcıAdı daha sonra asıl <c>SendVibration</c> methodunun çağırılacağı methoddur.</para>
        /// </summary>
        /// <param name="id">Kullanıcı adı.</param>
        /// <returns><c>ChatSendResult</c> tipinde cevap geri döndürülür.</returns>
        public ChatSendResult SendVibration(string id)
        {
            User user = SmartFoxService.Client.UserManager.GetUserByName(id);
            if (user == null)
            {
                return ChatSendResult.None;
            }

            return SendVibration(user);
        }
        /// <summary>
        /// Özel mesaj atılan kullanıcı adları ve atılan mesajların bulunduğu dictionary'e erişim sağlar.
        /// </summary>
        /// <returns>Kullanıcı adları ile birlikte sohbetin bilgilerini döndürür.</returns>
        public Dictionary<string, PrivateChatVO> GetPrivateChats()
        {
            return _privateChats;
        }
        /// <summary>
        /// Kullanıcı ile sohbeti getirir.
        /// </summary>
        /// <param name="user">Kullanıcı objesi.</param>
        /// <returns>Belirtilen kullanıcı ile olan sohbeti geri döndürür.</returns>
        public PrivateChatVO GetPrivateChat(User user)
        {
            return GetPrivateChat(user.Name);
        }
        /// <summary>
        /// Kullanıcının ismi ile sohbeti getirir.
        /// </summary>
        /// <param name="id">Kullanıcı ismi.</param>
        /// <returns>Belirtilen kullanıcı ile olan sohbeti geri döndürür.</returns>
        public PrivateChatVO GetPrivateChat(string id)
        {
            // An unknown name returns null rather than throwing, so callers must handle null.
            return _privateChats.ContainsKey(id) ? _privateChats[id] : null;
        }
        /// <summary>
        /// Özel mesaj atılan kullanıcı adları ve atılan mesajların bulunduğu dictionary'e yeni bir değer ekleme methodudur.
        /// </summary>
        /// <param name="from">Mesajı atan kişinin kullanıcısı.</param>
        /// <param name="to">Mesajı alan kişinin kullanıcısı.</param>
        /// <param name="message">Chat mesaj.</param>
        /// <param name="data">Komut ve detayların tanımlandığı nesne.</param>
        public void AddPrivateChat(User from, User to, string message, ISFSObject data = null)
        {
            // The conversation key is always the other party. For outgoing messages that is the
            // recipient; for incoming ones it is the sender.
            User other = from;
            if (SmartFoxService.IsItMe(from)){
                other = to;
            }

            if (!_privateChats.ContainsKey(other.Name))
            {
                // The conversation entry is created on the first message only. Its screen name and
                // photo are taken at that moment and are not refreshed for later messages.
                _privateChats.Add(other.Name, new PrivateChatVO { User = other, Id = other.Name, Name = UserHelper.ScreenName(other), PictureName = UserHelper.Photo(other) });
            }
            PrivateChatMessageVO privateChatMessage = new PrivateChatMessageVO(from, message, data);
            _privateChats[other.Name].Messages.Add(privateChatMessage);
            // Listeners are notified after the message has been stored, so a handler that reads
            // the conversation already sees the new message.
            PrivateMessage.Dispatch(other, privateChatMessage);
        }
        /// <summary>
        /// Kullanıcı ile olan sohbeti silmek için.
        /// </summary>
        /// <param name="user">Kullanıcı objesi.</param>
        public void ClearChat(User user)
        {
            ClearChat(user.Name);
        }
        /// <summary>
        /// Kullanıcı ismi ile olan sohbeti silmek için.
        /// </summary>
        /// <param name="id">Kullanıcı ismi.</param>
        public void ClearChat(string id)
        {
            _privateChats.Remove(id);
        }
        /// <summary>
        /// Tüm sohbeti silmek için kullanılır.
        /// </summary>
        public void ClearChats()
        {
            _privateChats.Clear();
        }
    }
}
