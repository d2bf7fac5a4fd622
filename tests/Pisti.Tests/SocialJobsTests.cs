/*
 * Drives the player's social screens against the in-process server, with peers acting as other
 * users through extension commands and SmartFox requests. Most tests start from Salon: it logs the
 * guest in, closes the fortune wheel, sets the server-side played-game count, puts the peers into
 * the salon, and only then enters it. Friends must run before the player logs in. It connects a
 * separate "asd" client, makes the friendships, and waits until that client has left the zone.
 * Server state is changed directly on the zone, under its lock in the helpers that take it. The
 * client sees those changes through user or room variables, so the tests wait before acting on
 * them.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Player;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 32-45: chat in the salon and at the table, system notices, private chat, vibrations, blocking, profiles,
    // friends, Facebook invitations, chips to a friend, the leaderboard and reports. The player is the guest "asd".
    public class SocialJobsTests
    {
        /// <summary>
        /// Path of the first row in the salon's user list. The tests reach the second and third
        /// rows with the "#2" and "#3" suffixes.
        /// </summary>
        const string Rows = "RoomView/UserListContainer/RoomUserListView/Scroller/content/ItemPrefab(Clone)";
        const string Chat = "PrivateChatView/ChatListScroller/content/ChatItemPrefab(Clone)";

        /// <summary>
        /// pairs alternates keys and string values. Params("receiver", "asd") gives one key. An odd
        /// count makes pairs[i + 1] throw IndexOutOfRangeException.
        /// </summary>
        static SFSObject Params(params string[] pairs)
        {
            var o = new SFSObject();
            for (int i = 0; i < pairs.Length; i += 2) o.PutUtfString(pairs[i], pairs[i + 1]);
            return o;
        }

        // Logs in with 30 played games (chat needs VIP or 30 games), lets the peers go first into Çaylakzade, then enters it.
        static Play Salon(params string[] peers)
        {
            var play = new Play();
            Home(play);
            // 30 games meets the chat condition without VIP. The wait below holds until the
            // player's own client reports the count.
            play.Server.Zone.SetPlayedGames("asd", 30);
            foreach (var name in peers) new Peer(play, name).Join("caylakzade", play);
            play.Until(() => play.Get<ISmartFoxService>().Me.PlayedGames() == 30);
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            // The title alone is not enough: every peer must also see "asd", so messages and
            // profiles addressed to the player can find it.
            play.Until(() => play.Text("RoomView/TitleText") == "Çaylakzade" && play.Peers.All(p => p.Client.UserManager.GetUserByName("asd") != null));
            return play;
        }

        // Opens the profile of a user from the salon's user list.
        static void Profile(Play play, string name)
        {
            string row = null;
            // Searches only the first three rows, which is as many users as these salons hold.
            // Until reassigns row on each check, so the loop ends holding the matching path.
            play.Until(() => (row = new[] { Rows, Rows + "#2", Rows + "#3" }.FirstOrDefault(r => play.Text(r + "/UsernameText") == name)) != null);
            play.Click(row);
            // A non-empty level shows the profile data has arrived, not just the view.
            play.Until(() => play.Text("ProfileView/UsernameText") == name && play.Text("ProfileView/LevelText") != "");
        }

        // Opens the private chat with a user of the salon through the user's profile.
        static void PrivateChat(Play play, string name)
        {
            Profile(play, name);
            play.Click("ProfileView/ChatButton");
            play.Until(() => play.Text("PrivateChatView/UsernameText") == name);
            // The chat is activated before anything is typed, as the tests type right after this.
            play.Click("PrivateChatView/ActivateButton");
        }

        static void Home(Play play)
        {
            play.LogInAsGuest();
            // The fortune wheel shows after login and covers the home view, so it is closed first.
            play.Click("FortuneWheelView/CloseButton");
            play.Until(() => Scene.Find("FortuneWheelView") == null);
        }

        static void CloseAlert(Play play, string alert, string button = "RedButtonPrefab(Clone)")
        {
            // The alert's buttons sit under ButtonContainer. The red button is the default, and
            // confirmations pass the green one.
            play.Click(alert + "/ButtonContainer/" + button);
            play.Until(() => Scene.Find(alert) == null);
        }

        static void Set(Play play, ISFSObject variables, string room = null)
        {
            var zone = play.Server.Zone;
            // With no room, the flags go into the user variables of "asd". With a room, they go
            // into that room's variables. Both writes are made under the zone lock.
            lock (zone)
                if (room == null) zone.SetUserVariables(zone.GetUserByName("asd"), variables);
                else zone.SetRoomVariables(zone.GetRoomByName(room), variables);
        }

        static SFSObject Flag(string key, bool value)
        {
            var o = new SFSObject();
            o.PutBool(key, value);
            return o;
        }

        // Before the player logs in: "asd" and each peer become friends (a request and its answer), then "asd" leaves.
        static void Friends(Play play, params string[] names)
        {
            // A second client named "asd". The player has not logged in yet, so the name is free.
            var asd = new Peer(play, "asd");
            var friends = names.Select(name => new Peer(play, name)).ToArray();
            foreach (var friend in friends)
            {
                string name = friend.Client.MySelf.Name;
                asd.Send("$FR", Params("receiverId", name, "status", "request", "type", "add"));
                // The request must reach the friend before the answer is sent, or the answer has
                // no request to match.
                play.Until(() => friend.Last("$FR") != null);
                friend.Send("$FR", Params("senderId", name, "receiverId", "asd", "status", "response", "type", "add"));
                // The friendship counts as made once the $FFS that "asd" receives lists the
                // friend's name.
                play.Until(() => asd.Last("$FFS")?.ContainsKey(name) == true);
            }
            asd.Client.Disconnect();
            // Waits for the server to drop the user, so the player's own login as "asd" later
            // finds no one by that name in the zone.
            play.Until(() => { lock (play.Server.Zone) return play.Server.Zone.GetUserByName("asd") == null; });
        }

        [Fact]
        public void SalonChatRefusesAnEmptyLineThrottlesSendsAndAlertsSilencedUsersAndAClosedChat()
        {
            using var play = Salon("ali");
            var ali = play.Peers[0];
            play.Click("RoomView/ChatActivateButton");
            play.Click("RoomView/ChatActivateButton");
            // Sending with an empty input gives the empty-message alert.
            play.Click("RoomView/ChatSendButton");
            play.Until(() => play.Text("AlertView/Text") == "Mesaj alanını boş bıraktınız.");
            CloseAlert(play, "AlertView");

            play.Type("RoomView/ChatInput", "merhaba");
            // The second line follows at once. The single check below shows only the first one
            // reached ali.
            play.Type("RoomView/ChatInput", "hemen yine");
            ali.Client.Send(new PublicMessageRequest("hoş geldin", null, ali.Client.GetRoomByName("caylakzade")));
            play.Until(() => play.Text("RoomView/ChatScroller/content/ChatItemPrefab(Clone)#2") != null);
            // The player's own line carries colour tags, while ali's line shows plain.
            Assert.Equal("<color=#000000FF>asd</color>: <color=#000000FF>merhaba</color>", play.Text("RoomView/ChatScroller/content/ChatItemPrefab(Clone)"));
            Assert.Equal("ali: hoş geldin", play.Text("RoomView/ChatScroller/content/ChatItemPrefab(Clone)#2"));
            // Exactly one public message other than his own reached ali, so the second line was
            // held back.
            Assert.Single(ali.Events, e => e.Type == SFSEvent.PUBLIC_MESSAGE && (string)e.Params["message"] != "hoş geldin");

            Set(play, Flag("chatRoomSilenced", true));
            // The pause lets the user variable reach the client and the send interval pass before
            // typing.
            play.Frames(1.5);
            play.Type("RoomView/ChatInput", "susturuldum");
            play.Until(() => play.Text("AlertView(chat_AdminBlockedYou)/Text") == "Adminler tarafından mesaj yazmanız geçici bir süre için engellenmiştir.");
            CloseAlert(play, "AlertView(chat_AdminBlockedYou)", "GreenButtonPrefab(Clone)");
            // Closes the salon chat with a room variable rather than a user flag, which gives its
            // own alert.
            Set(play, Flag("chatStatus", false), "caylakzade");
            play.Frames(1.5);
            play.Type("RoomView/ChatInput", "kapali");
            play.Until(() => play.Text("AlertView(chat_AdminBlocked)/Text") == "Salon sohbeti adminler tarafından kapatılmıştır.");
        }

        [Fact]
        public void TableChatSendsToTheTableOrTheSalonTabAndShowsTheOthersLineAndBubble()
        {
            using var play = Salon("ali");
            var ali = play.Peers[0];
            play.Click("RoomView/PlayNowButton");
            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "asd");
            // ali's $PN brings him to the player's new table, as the following wait shows.
            ali.Send("$PN");
            play.Until(() => play.Text("IngameView/PlayerTop/UsernameText") == "ali");
            play.Click("IngameView/RoomChatButton");
            play.Click("IngameView/ChatPanelView/ActivateButton");

            const string lines = "IngameView/ChatPanelView/GameChatScroller/content/ChatItemPrefab(Clone)";
            play.Type("IngameView/ChatPanelView/ChatInputField", "masaya selam");
            play.Until(() => play.Text(lines + "#2") != null);
            play.Until(() => ali.Table != null);
            Room table = ali.Table;
            // A line longer than 25 letters. The bubble below keeps only the first 25: "bu satır
            // yirmi beş harfte" is 25 characters, spaces included.
            ali.Client.Send(new PublicMessageRequest("bu satır yirmi beş harften uzundur", null, table));
            play.Until(() => play.Text(lines + "#3") != null);
            // Three lines in order: a system line for ali's arrival with grey text, the player's
            // own line with black tags, and ali's line plain.
            Assert.Equal(new[] { "<color=#FFFFFF>Sistem</color>: <color=#666666>ali masaya girdi.</color>", "<color=#000000>asd</color>: <color=#000000>masaya selam</color>",
                "ali: bu satır yirmi beş harften uzundur" }, new[] { lines, lines + "#2", lines + "#3" }.Select(play.Text));
            Assert.Equal("bu satır yirmi beş harfte", play.Text("IngameView/PlayerTop/ChatBubbleText"));
            Assert.True(Scene.Find("IngameView/PlayerTop/ChatBubbleContainer").activeSelf);
            // A colour field that holds no colour adds no colour tag; a colour still shows.
            ali.Client.Send(new PublicMessageRequest("renkli", Params("nickColor", "mavi", "color", "#FF0000"), table));
            play.Until(() => play.Text(lines + "#4") != null);
            Assert.Equal("ali: <color=#FF0000>renkli</color>", play.Text(lines + "#4"));

            play.Click("IngameView/ChatPanelView/TabSwitcherButton");
            // Sends are spaced 1.5 seconds apart, as in the salon chat test, so this one is not
            // held back.
            play.Frames(1.5);
            play.Type("IngameView/ChatPanelView/ChatInputField", "salona selam");
            // A message in a room that is not a game room shows the line went to the salon, not to
            // the table.
            play.Until(() => ali.Events.Any(e => e.Type == SFSEvent.PUBLIC_MESSAGE && !((Room)e.Params["room"]).IsGame));
            play.Until(() => play.Text("IngameView/ChatPanelView/RoomChatScroller/content/ChatItemPrefab(Clone)") == "<color=#000000>asd</color>: <color=#000000>salona selam</color>");
        }

        [Fact]
        public void ASystemNoticeIsOneAlertAtATimeAndAChatNoticeIsASystemLineAtTheTable()
        {
            using var play = Salon();
            play.Server.Zone.SystemMessage("Bakım var");
            play.Until(() => play.Text("AlertView(SystemMessage)/Text") == "Bakım var");
            // A second notice replaces the first in the same alert. The next check shows there is
            // only one alert of that name among its siblings.
            play.Server.Zone.SystemMessage("Bakım 5 dakika sonra");
            play.Until(() => play.Text("AlertView(SystemMessage)/Text") == "Bakım 5 dakika sonra");
            Assert.Single(Scene.Find("AlertView(SystemMessage)").transform.parent.Cast<Transform>(), t => t.name == "AlertView(SystemMessage)");
            CloseAlert(play, "AlertView(SystemMessage)");

            play.Click("RoomView/PlayNowButton");
            play.Click("IngameView/RoomChatButton");
            // A notice of kind "chat" shows as a system line in the table chat, in dark red,
            // instead of as an alert.
            play.Server.Zone.SystemMessage("Masa notu", "chat");
            play.Until(() => play.Text("IngameView/ChatPanelView/GameChatScroller/content/ChatItemPrefab(Clone)") == "<color=#FFFFFF>Sistem</color>: <color=#990000>Masa notu</color>");
        }

        [Fact]
        public void APrivateMessageGoesFromTheProfilesChatButtonAndTheAnswerIsShown()
        {
            using var play = Salon("ali");
            var ali = play.Peers[0];
            PrivateChat(play, "ali");

            play.Type("PrivateChatView/ChatInputField", "selam ali");
            play.Until(() => ali.Events.Any(e => e.Type == SFSEvent.PRIVATE_MESSAGE && (string)e.Params["message"] == "selam ali"));
            // ali answers through the player's user id, as his client sees it.
            ali.Client.Send(new PrivateMessageRequest("selam asd", ali.Client.UserManager.GetUserByName("asd").Id, null));

            play.Until(() => play.Text(Chat + "#2") == "ali: selam asd");
            // The player's own line comes first and ali's answer second.
            Assert.Equal("asd: selam ali", play.Text(Chat));

            // A partner who left the salon: the conversation opens with its lines, offline.
            play.Click("PrivateChatView/CloseButton");
            ali.Client.Send(new LeaveRoomRequest(ali.Client.GetRoomByName("caylakzade")));
            // The player's client must have forgotten ali before the conversation is reopened from
            // the salon.
            play.Until(() => play.Get<ISmartFoxService>().Client.UserManager.GetUserByName("ali") == null);
            play.Click("RoomView/PrivateChatButton");
            play.Until(() => play.Text(Chat + "#2") == "ali: selam asd");
            Assert.Equal("Bu kullanıcı şuan çevrimdışı.", play.Text("PrivateChatView/ChatInputField/placeholder"));
            // Opening a conversation whose partner is gone raises no exception in the scene.
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AVibrationReachesTheOtherOnceInFiveSecondsAndOneReceivedShakesTheWindow()
        {
            using var play = Salon("ali");
            var ali = play.Peers[0];
            PrivateChat(play, "ali");

            play.Click("PrivateChatView/VibrationButton");
            // The second tap comes within five seconds. It is refused with a red line and not
            // sent.
            play.Click("PrivateChatView/VibrationButton");
            play.Until(() => play.Text(Chat + "#2") == "<color=#FF0000>Bu sıklıkla titreşim gönderemezsiniz.</color>");
            Assert.Equal("asd: titreşim gönderdi.", play.Text(Chat));
            // ali still receives the first vibration, with the player as sender.
            play.Until(() => ali.Last("$V")?.GetUtfString("sender") == "asd");

            var window = Scene.Find("PrivateChatView").GetComponent<RectTransform>();
            var still = window.anchoredPosition;
            ali.Send("$V", Params("receiver", "asd"));
            play.Until(() => play.Text(Chat + "#3") == "ali: titreşim gönderdi.");
            // The window counts as shaken once its anchored position differs from the resting one.
            play.Until(() => !window.anchoredPosition.Equals(still));
        }

        [Fact]
        public void BlockingFromTheProfileAndTheChatTogglesTheLabelAndStopsPrivateMessagesBothWays()
        {
            using var play = Salon("ali");
            var ali = play.Peers[0];
            Profile(play, "ali");
            play.Click("ProfileView/BlockButton");
            play.Until(() => play.Text("AlertView/Text") == "ali isimli kişiyi engellemek istediğinize emin misiniz?");
            // Blocking needs the confirmation, and only after it does the label switch.
            CloseAlert(play, "AlertView", "GreenButtonPrefab(Clone)");
            play.Until(() => play.Text("ProfileView/BlockButtonText") == "Engeli Aç");

            play.Click("ProfileView/ChatButton");
            play.Until(() => play.Text("PrivateChatView/BlockButtonText") == "Engeli Aç");
            play.Click("PrivateChatView/ActivateButton");
            play.Type("PrivateChatView/ChatInputField", "engelli");
            // Typing to a user the player blocks gives an alert asking to remove the block first.
            play.Until(() => play.Text("AlertView(chat_Blocked)/Text") == "Sohbet edebilmeniz için kişinin engelini kaldırmalısınız.");
            CloseAlert(play, "AlertView(chat_Blocked)", "GreenButtonPrefab(Clone)");

            // Blocked both ways (block type 3): still "Engeli Aç" for the player.
            ali.Send("$BU", Params("blockedId", "asd", "status", "add"));
            play.Until(() => ali.Last("$BU") != null);
            // A short pause so the new block would have reached the chat view before the label is
            // read.
            play.Frames(0.3);
            Assert.Equal("Engeli Aç", play.Text("PrivateChatView/BlockButtonText"));
            play.Click("PrivateChatView/BlockButton");
            // Unblocking from the chat switches the label back, but ali's own block remains.
            play.Until(() => play.Text("PrivateChatView/BlockButtonText") == "Engelle");
            play.Frames(1.5);
            play.Type("PrivateChatView/ChatInputField", "engellendim");
            // ali still blocks the player, so typing gives the blocked-from alert.
            play.Until(() => play.Text("AlertView(chat_BlockedFrom)/Text") == "Sizi engellediği için bu kişiyle sohbet edemezsiniz.");
        }

        [Fact]
        public void ConversationsAreListedSwitchedAndClosedAndTheChatButtonBlinksUntilOpened()
        {
            using var play = Salon("ali", "veli");
            foreach (var peer in play.Peers)
                peer.Client.Send(new PrivateMessageRequest("ben " + peer.Client.MySelf.Name, peer.Client.UserManager.GetUserByName("asd").Id, null));
            var button = Scene.Find("RoomView/PrivateChatButton").GetComponent<Image>();
            // An alpha below 0.9 is taken as the button blinking for unread messages.
            play.Until(() => button.color.a < 0.9f);
            play.Click("RoomView/PrivateChatButton");

            const string row = "PrivateChatView/UserListScroller/content/UserItemPrefab(Clone)";
            // ali's conversation opens first, and veli's is the second row.
            play.Until(() => play.Text(row + "#2/UsernameText") == "veli" && play.Text(Chat) == "ali: ben ali");
            Assert.Equal("ali", play.Text("PrivateChatView/UsernameText"));
            play.Click(row + "#2/Button");
            play.Until(() => play.Text("PrivateChatView/UsernameText") == "veli" && play.Text(Chat) == "veli: ben veli");
            // After the switch to veli, the first row has no active background.
            Assert.Null(Scene.Find(row + "/ActiveBackground"));
            // Dragged by its move button on a canvas scaled to half, the window follows the pointer.
            var window = Scene.Find("PrivateChatView").transform;
            // The parent canvas is scaled to half. The pointer then moves from (300, 300) to (360,
            // 240), which is +60 and -60 in screen units.
            window.parent.localScale = new Vector3(0.5f, 0.5f, 1f);
            var from = (Vector2)window.position;
            Input.mousePosition = new Vector3(300, 300);
            Input.mouseButtonHeld = true;
            // The press is started on the move button directly, with no event data.
            Scene.Find("PrivateChatView/MoveButton").GetComponent<Assets.UIExtensions.UIPointerHandlers>().OnPointerDown(null);
            Input.mousePosition = new Vector3(360, 240);
            play.Frames(0.1);
            Input.mouseButtonHeld = false;
            // The window's world position must have moved by the same +60 and -60 despite the half
            // scale.
            Assert.True(Vector2.Distance(from + new Vector2(60, -60), window.position) < 0.01f, window.position.ToString());
            // Restores the canvas scale for the rest of the test.
            window.parent.localScale = Vector3.one;

            play.Click(row + "#2/CloseButton");
            play.Until(() => play.Text("PrivateChatView/UsernameText") == "ali" && Scene.Find(row + "#2") == null);
            // Closing veli's conversation also drops it from the chat service.
            Assert.Null(play.Get<IChatService>().GetPrivateChat("veli"));
            play.Click("PrivateChatView/CloseButton");
            Assert.Null(Scene.Find("PrivateChatView"));
            play.Click("RoomView/PrivateChatButton");
            // Closing the last conversation closes the window itself.
            play.Click(row + "/CloseButton");
            play.Until(() => Scene.Find("PrivateChatView") == null);
            // With everything read, the button stops blinking and returns to full alpha.
            play.Until(() => button.color.a == 1f);
        }

        [Fact]
        public void AProfileShowsTheUsersStatisticsAndTheOwnProfileTheVipEnd()
        {
            using var play = Salon("ali");
            lock (play.Server.Zone)
                foreach (var (key, value) in new[] { ("playedGames", 20), ("wonGames", 7), ("canakCount", 2), ("highestCanak", 500) })
                    play.Server.Zone.UserRecords["ali"].PutInt(key, value);
            Profile(play, "ali");

            // The success rate is won over played: 7 / 20 gives "%35".
            Assert.Equal(new[] { "7", "20", "%35", "2", "500", "3", "0" },
                new[] { "WinCount", "TotalGameCount", "SuccessAvarage", "PotCount", "BiggestPot", "Level", "FriendCount" }.Select(t => play.Text("ProfileView/" + t + "Text")));
            Assert.Null(Scene.Find("ProfileView/VIPOwnInfo"));
            play.Click("ProfileView/CloseButton");
            play.Server.Zone.GrantVip("asd", 30);
            Profile(play, "asd");
            play.Until(() => Scene.Find("ProfileView/VIPOwnInfo") != null);
            // The VIP end is shown in day, month, year, hour and minute format.
            Assert.Matches(@"^VİP Üyelik Bitiş Tarihi: \d\d\.\d\d\.\d{4} \d\d:\d\d$", play.Text("ProfileView/VIPOwnInfo/VIPTimeLeftText"));
            // On the player's own profile, the chat button is disabled.
            Assert.False(Scene.Find("ProfileView/ChatButton").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AFriendIsAskedFromTheProfileAcceptedFromTheAlertAndRemovedFromTheProfile()
        {
            using var play = Salon("ali");
            var ali = play.Peers[0];
            var friends = play.Get<IFriendsService>();
            play.Server.Zone.GrantVip("asd", 30);
            Profile(play, "ali");
            play.Click("ProfileView/AddFriendButton");
            play.Until(() => play.Text("AlertView/Text") == "ali isimli kişiyi arkadaş olarak eklemek istediğinize emin misiniz?");
            CloseAlert(play, "AlertView", "GreenButtonPrefab(Clone)");
            // ali receives the request with the player as sender.
            play.Until(() => ali.Last("$FR")?.GetUtfString("senderId") == "asd");

            // ali sends his own request to the player. It arrives as an alert, and accepting it
            // makes them friends.
            ali.Send("$FR", Params("receiverId", "asd", "status", "request", "type", "add"));
            play.Until(() => play.Text("AlertView(friendRequest_ali)/Text") == "ali size arkadaşlık isteği gönderdi.");
            CloseAlert(play, "AlertView(friendRequest_ali)", "GreenButtonPrefab(Clone)");
            play.Until(() => friends.GetFriends().Any(f => f.Id == "ali"));

            play.Click("ProfileView/CloseButton");
            Profile(play, "ali");
            // Once they are friends, the add button's label turns to removal.
            Assert.Equal("Arkadaşı Sil", play.Text("ProfileView/AddFriendButtonText"));
            play.Click("ProfileView/AddFriendButton");
            play.Until(() => play.Text("AlertView/Text") == "ali isimli kişiyi arkadaşlıktan çıkarmak istediğinize emin misiniz?");
            CloseAlert(play, "AlertView", "GreenButtonPrefab(Clone)");
            play.Until(() => friends.GetFriends().Length == 0 && play.Text("ProfileView/AddFriendButtonText") == "Arkadaş Ekle");
        }

        [Fact]
        public void TheFriendsListShowsTheFriendsInTurkishOrder()
        {
            using var play = new Play();
            Friends(play, "deniz", "çetin");
            Home(play);
            play.Click("HomeView/FriendsButton");

            const string item = "FriendsView/Scroller/content/ListItemPrefab(Clone)";
            play.Until(() => play.Text(item + "#2/NameText") == "deniz");
            // In Turkish order, ç comes after c and before d, so "çetin" comes before "deniz".
            // Ordinal order would put ç after all ASCII letters.
            Assert.Equal("çetin", play.Text(item + "/NameText"));
        }

        [Fact]
        public void TheInviteButtonSendsAFacebookAppRequest()
        {
            using var play = new Play();
            Home(play);
            play.Click("HomeView/FriendsButton");
            var log = new StringWriter();
            // The Facebook call is logged to the error stream, so that stream is captured during
            // the tap.
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                play.Click("FriendsView/InviteButton");
            }
            finally
            {
                // The stream is restored in finally, even if the click fails.
                Console.SetError(error);
            }
            Assert.Contains("FB.AppRequest: Haydi Pişti oynamaya", log.ToString());
        }

        [Fact]
        public void ChipsGoToAFriendOnceADay()
        {
            using var play = new Play();
            Friends(play, "ali");
            Home(play);
            const string send = "FriendsView/Scroller/content/ListItemPrefab(Clone)/SendButton";
            play.Click("HomeView/FriendsButton");
            play.Click(send);

            // The player goes from 100000 to 99000 and ali from 100000 to 101000: 1000 chips are
            // sent.
            play.Until(() => play.Text("HomeView/PointsText") == "99000");
            lock (play.Server.Zone) Assert.Equal(101000, play.Server.Zone.UserRecords["ali"].GetInt("point"));
            play.Click("FriendsView/CloseButton");
            play.Until(() => Scene.Find("FriendsView") == null);
            play.Click("HomeView/FriendsButton");
            play.Until(() => play.Text("FriendsView/Scroller/content/ListItemPrefab(Clone)/NameText") == "ali");
            // Reopened the same day, the send button for ali is disabled.
            Assert.False(Scene.Find(send).GetComponent<Button>().interactable);
        }

        [Fact]
        public void TheLeaderboardRanksTheTopPlayersAndTheFriendsByChips()
        {
            using var play = new Play();
            Friends(play, "ali");
            // veli has a stored record but is not a friend. He shows in the top list only.
            new Peer(play, "veli");
            lock (play.Server.Zone)
            {
                play.Server.Zone.UserRecords["veli"].PutInt("point", 300000);
                play.Server.Zone.UserRecords["ali"].PutInt("point", 200000);
            }
            Home(play);
            play.Click("HomeView/LeaderboardButton");

            const string top = "LeaderboardView/Top25Scroller/content/ListItemPrefab(Clone)";
            play.Until(() => play.Text(top + "#3/NameText") == "asd");
            // Ranked by chips: veli with 300000, ali with 200000, then the player with fewer.
            Assert.Equal(new[] { "1 veli", "2 ali", "3 asd" }, new[] { top, top + "#2", top + "#3" }.Select(r => play.Text(r + "/OrderText") + " " + play.Text(r + "/NameText")));
            Assert.Equal("ali", play.Text("LeaderboardView/FriendsScroller/content/ListItemPrefab(Clone)/NameText"));
            Assert.Null(Scene.Find("LeaderboardView/FriendsScroller/content/ListItemPrefab(Clone)#2"));
            play.Click("LeaderboardView/FriendsButton");
            // The selected tab's container moves to the end of its siblings, leaving the other at
            // index 0.
            Assert.Equal("Top25Container", Scene.Find("LeaderboardView").transform.GetChild(0).name);
            play.Click("LeaderboardView/Top25Button");
            Assert.Equal("FriendsContainer", Scene.Find("LeaderboardView").transform.GetChild(0).name);
        }

        [Fact]
        public void AReportWithoutTheEmailIsRefusedAndACompleteOneReachesSupport()
        {
            using var play = new Play();
            Home(play);
            play.Click("HomeView/ReportButton");
            // The report view takes a screenshot. The form is filled only once its texture is set.
            play.Until(() => Scene.Find("ReportView/Screenshot")?.GetComponent<RawImage>().texture is Texture2D);
            play.Click("ReportView/TypeDropdown");
            // Item1 of the type list is sent as the topic "Sikayet", as the last check shows.
            play.Click("ReportView/TypeDropdown/DropdownList/Item1");
            play.Type("ReportView/TextInputField", "ali masada küfür etti");
            play.Click("ReportView/SendButton");
            play.Until(() => play.Text("AlertView/Text") == "Eksik bilgi girişi yaptınız.\nLütfen tüm alanları doldurunuz ve tekrar deneyiniz.");
            CloseAlert(play, "AlertView");

            play.Type("ReportView/MailInputField", "asd@example.com");
            // With the support page down, the failure is told and the form stays for another try.
            var config = play.Get<Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces.IConfigLoaderService>().Config;
            var rootPath = config.root_path;
            // Points the support page at port 1 on the loopback address, so the send fails and the
            // failure alert shows.
            config.root_path = "http://127.0.0.1:1/";
            play.Click("ReportView/SendButton");
            play.Until(() => play.Text("AlertView/Text") == "Teknik bir problem oluştu.\nLütfen tekrar deneyiniz.");
            Assert.Null(Scene.Find("LoadingView"));
            CloseAlert(play, "AlertView");
            // With the root path restored, the same form is sent again from the open view.
            config.root_path = rootPath;
            play.Click("ReportView/SendButton");
            play.Until(() => play.Text("AlertView/Text") == "Mesajınız bize ulaşmıştır.\nTeşekkür ederiz.");
            // Single also checks that the failed attempt left no report on the server.
            var report = play.Server.Reports.Single();
            Assert.Equal(new[] { "asd@example.com", "Sikayet", "asd", "ali masada küfür etti" }, new[] { "email", "topic", "name", "message" }.Select(k => report.Form[k]));
            // The screenshot is sent as an image whose first two bytes are the ones given.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, report.Screenshot.Take(2));
        }
    }
}
