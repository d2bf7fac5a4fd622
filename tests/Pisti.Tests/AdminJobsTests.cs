/*
 * Exercises the client's admin features end to end. Each test builds a Play with the named root or
 * operator, then logs in and enters the salon through UI clicks and typing. It then works either
 * the AdminView tabs or a user's profile panel, and checks the outcome in two ways: through Peer
 * clients (the commands they receive, their own user and room state, whether a fresh login is
 * refused) and through the scene. Peers and server zone state are set up before the player enters,
 * so they are present when the room loads. Confirmation alerts are matched by their exact Turkish
 * text before the green button is pressed, and each wait goes through play.Until.
 */
using System.Linq;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.UIExtensions;
using Player;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine.UI;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 53-61: the player as root ("admin") or operator ("op", id 8) with Peers as the targets, and the player as
    // the target of a root Peer.
    public class AdminJobsTests
    {
        /// <summary>
        /// Yes is the path of the AlertView's green confirm button; Ban, IPBan and Panel are
        /// prefixes that control names are appended to.
        /// </summary>
        const string Salon = "caylakzade", Yes = "AlertView/ButtonContainer/GreenButtonPrefab(Clone)";
        const string Ban = "AdminView/TabBan/", IPBan = "AdminView/TabIPBan/", Panel = "ProfileView/AdminPanelPrefab(Clone)/";

        /// <summary>
        /// Each value goes in by its runtime type: int through PutInt, bool through PutBool, and
        /// anything else is cast to string, so a value of any other type throws
        /// InvalidCastException. For example, Params(("userName", "ali"), ("duration", 60)) gives a
        /// UTF string and an int.
        /// </summary>
        static SFSObject Params(params (string key, object value)[] pairs)
        {
            var o = new SFSObject();
            foreach (var (key, value) in pairs)
                if (value is int i) o.PutInt(key, i);
                else if (value is bool b) o.PutBool(key, b);
                else o.PutUtfString(key, (string)value);
            return o;
        }

        // Logs in as a member of that name and enters Çaylakzade.
        static void EnterSalon(Play play, string name)
        {
            play.Click("LoginView/GalberelLoginButton");
            play.Type("GalberelLoginView/UsernameInputField", name);
            play.Type("GalberelLoginView/PasswordInputField", "secret");
            // Waiting for the home view's name to equal the login name keeps the lobby click from
            // running before the home view shows this user.
            play.Until(() => play.Text("HomeView/NameText") == name);
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            // A non-empty room title is taken as the sign that the salon was entered; callers
            // touch RoomView only after this returns.
            play.Until(() => !string.IsNullOrEmpty(play.Text("RoomView/TitleText")));
        }

        static void OpenAdmin(Play play, string tab)
        {
            // The tab name is appended to the button path, so "Ban" clicks AdminView/TabButtonBan.
            play.Click("RoomView/AdminButton");
            play.Click("AdminView/TabButton" + tab);
        }

        static void Confirm(Play play, string text)
        {
            // Waiting for the exact text keeps the click from landing on some other alert.
            play.Until(() => play.Text("AlertView/Text") == text);
            play.Click(Yes);
            // Waiting for the AlertView to go away stops a following Confirm from matching this
            // alert again.
            play.Until(() => Scene.Find("AlertView") == null);
        }

        static void Enabled(Play play, string path) => play.Until(() => Scene.Find(path).GetComponent<Button>().interactable);

        /// <summary>
        /// Gathers the text of every TextMeshProUGUI under the path, in the order
        /// GetComponentsInChildren returns them.
        /// </summary>
        static string[] Texts(string path) => Scene.Find(path).GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

        /// <summary>
        /// Each call logs in a new Peer under that name; a null MySelf after that login is read as
        /// a refusal.
        /// </summary>
        static bool Refused(Play play, string name) => new Peer(play, name).Client.MySelf == null;

        [Fact]
        public void TheAdminButtonOpensThePanelOnTheBanTabAndAnOperatorHasNoPrivilegeOrMarqueeTab()
        {
            using var play = new Play(operatorName: "op");
            EnterSalon(play, "op");

            play.Click("RoomView/AdminButton");
            // The Ban tab's button appearing with no tab clicked shows that the panel opens on
            // Ban.
            play.Until(() => Scene.Find(Ban + "BanButton") != null);
            Assert.Null(Scene.Find("AdminView/TabIPBan"));
            Assert.Null(Scene.Find("AdminView/TabButtonPrivilege"));
            Assert.Null(Scene.Find("AdminView/TabButtonMarquee"));
            play.Click("AdminView/TabButtonUser");
            Assert.NotNull(Scene.Find("AdminView/TabUser/ListButton"));
            // After switching to the User tab, the Ban tab's content is no longer found in the
            // scene.
            Assert.Null(Scene.Find("AdminView/TabBan"));
            play.Click("AdminView/BackButton");
            play.Until(() => Scene.Find("AdminView") == null);
        }

        [Fact]
        public void ABanByNameKicksTheUserAndRefusesItsLoginUntilTheUnban()
        {
            using var play = new Play(root: "admin");
            // Ali is logged in as a Peer before the ban, so the kick can be seen among its
            // received commands.
            var ali = new Peer(play, "ali");
            EnterSalon(play, "admin");
            OpenAdmin(play, "Ban");

            play.Type(Ban + "BanInputField", "ali");
            play.Type(Ban + "BanReasonInputField", "Küfür");
            play.Click(Ban + "BanDurationToggleGroup/1440");
            play.Click(Ban + "BanButton");
            Confirm(play, "ali isimli kullanıcıyı banlamak istediğinize emin misiniz?");
            // Ali receiving $KUFS is the kick; the Peer is then disconnected, so Refused tests a
            // new login rather than the old session.
            play.Until(() => ali.Last("$KUFS") != null);
            ali.Client.Disconnect();
            Assert.True(Refused(play, "ali"));

            Enabled(play, Ban + "UnBanButton");
            play.Type(Ban + "UnBanInputField", "ali");
            play.Click(Ban + "UnBanButton");
            Confirm(play, "ali isimli kullanıcıyı banını açmak istediğinize emin misiniz?");
            Assert.False(Refused(play, "ali"));
        }

        [Fact]
        public void AnIPBanListsTheUsersOfTheIPAndRefusesEveryoneOnItButTheRootUntilTheUnban()
        {
            using var play = new Play(root: "admin");
            var ali = new Peer(play, "ali");
            EnterSalon(play, "admin");
            OpenAdmin(play, "IPBan");
            // The ban button must start non-interactable, before any user's IP has been listed.
            play.Until(() => !Scene.Find(IPBan + "BanButton").GetComponent<Button>().interactable);

            play.Type(IPBan + "SearchInputField", "ali");
            play.Click(IPBan + "ListButton");
            play.Until(() => play.Text(IPBan + "DescriptionText") == "\"ali\" rumuzlu kullanıcının\nson görüldüğü IP adresi: 127.0.0.1, Şuanda: Çevrimiçi");
            Assert.Equal(new[] { "admin", "ali" }, Texts(IPBan + "Scroller/content").OrderBy(n => n));
            play.Click(IPBan + "BanButton");
            play.Until(() => ali.Last("$KUFS") != null);
            ali.Client.Disconnect();
            // can was never banned by name, so its refusal comes from the IP ban.
            Assert.True(Refused(play, "can"));

            play.Click(IPBan + "UnBanButton");
            Assert.False(Refused(play, "can"));
        }

        [Fact]
        public void TheUserLookupShowsTheOnlineStateTheBanAndWhoBannedAndTheIP()
        {
            using var play = new Play(root: "admin", operatorName: "op");
            // Ali logs in and disconnects at once, so the server has seen it while the lookup
            // shows it offline.
            new Peer(play, "ali").Client.Disconnect();
            // The ban is sent straight from the op Peer as $BUFS with ip false, which is why op is
            // expected as the last banner and "-" as the last unbanner.
            new Peer(play, "op").Send("$BUFS", Params(("userName", "ali"), ("duration", 60), ("reason", "Küfür"), ("ip", false)));
            EnterSalon(play, "admin");
            OpenAdmin(play, "User");

            play.Type("AdminView/TabUser/UsernameInputField", "ali");
            play.Click("AdminView/TabUser/ListButton");
            play.Until(() => play.Text("AdminView/TabUser/BanText") == "Banlı!");
            Assert.Equal("Çevrimdışı", play.Text("AdminView/TabUser/OnlineText"));
            Assert.Equal("op", play.Text("AdminView/TabUser/LastBannerText"));
            Assert.Equal("-", play.Text("AdminView/TabUser/LastUnBannerText"));
            Assert.EndsWith("son görüldüğü IP adres: 127.0.0.1, Şuanda: Çevrimdışı", play.Text("AdminView/TabUser/DescriptionText"));
        }

        [Fact]
        public void TheRootSetsAUsersPrivilegeLevelAndEveryoneWhoSeesTheUserIsTold()
        {
            using var play = new Play(root: "admin");
            var ali = new Peer(play, "ali");
            // Ali joins the salon before the player enters, so the player's user manager holds ali
            // for the privilege check at the end.
            ali.Join(Salon, play);
            EnterSalon(play, "admin");
            OpenAdmin(play, "Privilege");

            play.Type("AdminView/TabPrivilege/UsernameInputField", "ali");
            play.Click("AdminView/TabPrivilege/LevelToggleGroup/5");
            play.Click("AdminView/TabPrivilege/ApplyButton");
            // Both sides must see level 5: ali through the $SUPL it receives, the player through
            // its own copy of ali's user.
            play.Until(() => ali.Last("$SUPL")?.GetInt("num") == 5);
            play.Until(() => play.Get<ISmartFoxService>().Client.UserManager.GetUserByName("ali").PrivilegeId == 5);
        }

        [Fact]
        public void TheRootTurnsTheSalonChatOffHidesFromTheListsAndLiftsTheBansOfAnOperator()
        {
            using var play = new Play(root: "admin", operatorName: "op");
            var ali = new Peer(play, "ali");
            ali.Join(Salon, play);
            new Peer(play, "can").Client.Disconnect();
            // can is offline and banned by op, so the bulk unban by op's name at the end has a ban
            // to lift.
            new Peer(play, "op").Send("$BUFS", Params(("userName", "can"), ("duration", 60), ("reason", "Küfür"), ("ip", false)));
            EnterSalon(play, "admin");
            OpenAdmin(play, "Room");
            const string room = "AdminView/TabRoom/";
            Assert.True(Scene.Find(room + "RoomChatEnabledSwitcher").GetComponent<UISwitcher>().Checked);

            // The switcher starts checked, so one click turns the room chat off, and ali sees this
            // as the salon's chatStatus variable going false.
            play.Click(room + "RoomChatEnabledSwitcher");
            play.Until(() => !ali.Client.GetRoomByName(Salon).GetVariable("chatStatus").GetBoolValue());
            play.Click(room + "HideFromListsContainer/HideFromListsSwitcher");
            play.Until(() => play.Get<ISmartFoxService>().Settings.Visible == 0);
            Assert.True(Refused(play, "can"));
            play.Type(room + "BulkUnbanContainer/AdminUsernameInputField", "op");
            play.Click(room + "BulkUnbanContainer/UnBanButton");
            // Refused is checked for the same name before and after the bulk unban, so the change
            // comes from lifting op's bans.
            Assert.False(Refused(play, "can"));
        }

        [Fact]
        public void TheRootApprovesAndDeletesTheMarqueeMessagesWaitingForApproval()
        {
            using var play = new Play(root: "admin");
            play.Server.Zone.PostTopMessage("veli", "Selam herkese");
            play.Server.Zone.PostTopMessage("ayse", "Merhaba");
            EnterSalon(play, "admin");
            OpenAdmin(play, "Marquee");
            const string rows = "AdminView/TabMarquee/Scroller/content/";

            // The second clone of the row prefab is addressed with the #2 suffix; waiting on it
            // ensures both rows exist before the first is read.
            play.Until(() => play.Text(rows + "ListItemPrefab(Clone)#2/Text") == "ayse: Merhaba");
            Assert.Equal("veli: Selam herkese", play.Text(rows + "ListItemPrefab(Clone)/Text"));
            play.Click(rows + "ListItemPrefab(Clone)/ApproveButton");
            play.Click(rows + "ListItemPrefab(Clone)#2/DeleteButton");
            Assert.Null(Scene.Find(rows + "ListItemPrefab(Clone)/ApproveButton"));
            // The row object is kept so that, after leaving and reopening the tab, the wait can
            // tell a rebuilt list from the old one.
            var row = Scene.Find(rows + "ListItemPrefab(Clone)");
            play.Click("AdminView/TabButtonBan");
            play.Click("AdminView/TabButtonMarquee");
            play.Until(() => Scene.Find(rows + "ListItemPrefab(Clone)") != row && Scene.Find(rows + "ListItemPrefab(Clone)") != null);
            // After the reload only veli's approved message is left, without an approve button;
            // the deleted one is gone.
            Assert.Equal("veli: Selam herkese", play.Text(rows + "ListItemPrefab(Clone)/Text"));
            Assert.Null(Scene.Find(rows + "ListItemPrefab(Clone)#2"));
            Assert.Null(Scene.Find(rows + "ListItemPrefab(Clone)/ApproveButton"));
        }

        [Fact]
        public void AnOperatorSilencesGivesChipsKicksAndBansAUserFromItsProfile()
        {
            using var play = new Play(operatorName: "op");
            var ali = new Peer(play, "ali");
            ali.Join(Salon, play);
            var points = new SFSObject();
            points.PutInt("point", 5000);
            // Ali starts at 5000 points, so setting the chips to 20000 is a visible change, and
            // adding 20000 then gives 40000; the dialogs show both amounts as 20.0K.
            lock (play.Server.Zone) play.Server.Zone.SetUserVariables(play.Server.Zone.GetUserByName("ali"), points);
            EnterSalon(play, "op");
            // Opens the second row of the room user list; the title check below confirms that it
            // is ali's profile.
            play.Click("RoomView/UserListContainer/RoomUserListView/Scroller/content/ItemPrefab(Clone)#2");
            play.Click("ProfileView/AdminPanelButton");
            play.Until(() => play.Text(Panel + "TitleText") == "ali");

            play.Click(Panel + "ContainerChatKick/ContainerChat/BlockRoomChatSwitcher");
            Confirm(play, "ali isimli oyuncunun oda sohbeti ayarını değiştirmek istediğinize emin misiniz?");
            play.Until(() => ali.Client.MySelf.IsChatRoomSilenced());
            play.Click(Panel + "ContainerChatKick/ContainerChat/BlockAllChatSwitcher");
            Confirm(play, "ali isimli oyuncunun tüm sohbetlerinin ayarını değiştirmek istediğinize emin misiniz?");
            play.Until(() => ali.Client.MySelf.IsChatAllSilenced());
            play.Click(Panel + "ContainerChip/ContainerChipSet/ChipsSetButton");
            Confirm(play, "ali isimli oyuncunun chipini 20.0K yapmak istediğinize emin misiniz?");
            play.Until(() => ali.Client.MySelf.Points() == 20000);
            play.Click(Panel + "ContainerChip/ContainerChipAdd/ChipsAddButton");
            Confirm(play, "ali isimli oyuncuya 20.0K chip eklemek istediğinize emin misiniz?");
            play.Until(() => ali.Client.MySelf.Points() == 40000);
            play.Click(Panel + "ContainerChatKick/ContainerKick/KickButton");
            Confirm(play, "ali isimli oyuncuyu sistemden atmak istediğinize emin misiniz?");
            play.Until(() => ali.Last("$KUFS") != null);

            // Clearing ali's events drops the earlier kick, so the next Last("$KUFS") wait passes
            // only on the kick caused by the ban.
            ali.Events.Clear();
            play.Click(Panel + "ContainerBan/TimeToggleGroup/1440");
            play.Click(Panel + "ContainerBan/ReasonToggleGroup/Hakaret");
            play.Click(Panel + "ContainerBan/BanButton");
            Confirm(play, "ali isimli oyuncuyu banlamak istediğinize emin misiniz?");
            play.Until(() => ali.Last("$KUFS") != null);
            ali.Client.Disconnect();
            var again = new Peer(play, "ali");
            // The reason picked in the toggle group must end the refusal message, and Single
            // requires exactly one login error.
            Assert.EndsWith(": Hakaret", (string)again.Events.Single(e => e.Type == SFSEvent.LOGIN_ERROR).Params["errorMessage"]);
        }

        [Fact]
        public void TheTargetIsSilencedGetsTheAdminButtonWithItsNewPrivilegeIsKickedToTheLoginAndRefusedWhenBanned()
        {
            using var play = new Play(root: "admin");
            var admin = new Peer(play, "admin");
            // Here the player is the target, ali, and admin is a root Peer that sends the
            // commands.
            EnterSalon(play, "ali");
            play.Server.Zone.SetPlayedGames("ali", 30);
            Assert.Null(Scene.Find("RoomView/AdminButton"));
            var me = play.Get<ISmartFoxService>();

            admin.Send("$US", Params(("userName", "ali"), ("type", 1)));
            // The wait needs both the silence and the 30 played games set on the server, so the
            // client must hold both changes.
            play.Until(() => me.Me.IsChatRoomSilenced() && me.Me.PlayedGames() == 30);
            play.Click("RoomView/ChatActivateButton");
            play.Type("RoomView/ChatInput", "selam");
            play.Click("RoomView/ChatSendButton");
            play.Until(() => play.Text("AlertView(chat_AdminBlockedYou)/Text") == "Adminler tarafından mesaj yazmanız geçici bir süre için engellenmiştir.");

            admin.Send("$GOP", Params(("name", "ali"), ("num", 5)));
            play.Until(() => me.Me.PrivilegeId == 5);
            // The salon is left and entered again before the admin button is expected for
            // privilege 5.
            play.Click("RoomView/BackButton");
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            play.Until(() => Scene.Find("RoomView/AdminButton") != null);

            admin.Send("$KUFS", Params(("userName", "ali")));
            // The kick returns the client to the login view; after the ban, the next login ends in
            // the generic failure alert.
            play.Until(() => Scene.Find("LoginView/GalberelLoginButton") != null);
            admin.Send("$BUFS", Params(("userName", "ali"), ("duration", 60), ("reason", "Küfür"), ("ip", false)));
            play.Click("LoginView/GalberelLoginButton");
            play.Type("GalberelLoginView/UsernameInputField", "ali");
            play.Type("GalberelLoginView/PasswordInputField", "secret");
            play.Until(() => play.Text("AlertView/Text") == "Giriş yapılamadı.\nLütfen bilgilerinizi kontrol edip tekrar deneyiniz.");
        }
    }
}
