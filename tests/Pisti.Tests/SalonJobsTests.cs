/*
 * Drives the player's scene through salon and table flows against the in-process game server. Each
 * test builds a Play, moves the player by tapping UI paths, and polls with Until until the screen,
 * the client model or the server zone shows the outcome. Peer clients act as the other users
 * through extension commands and SmartFox requests. The helpers build on each other in order:
 * EnterSalon logs in and opens the salon, Sit and OwnTable start from it, and Owner must run
 * before Sit so that a table with a free seat exists. Start and Plays keep the peer's side of a
 * game moving, so the player's turns and turn timer can be reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.HomeViews;
using Assets.Game.Scripts.Views.IngameViews;
using Assets.Game.Scripts.Views.RoomViews;
using GameServer;
using Player;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 9, 10, 12-17, 22, 27-29: the player (a guest, "asd") and Peers in Çaylakzade.
    public class SalonJobsTests
    {
        /// <summary>
        /// Salon is the room name the server and the room service use; Card is the path of that
        /// salon's card in the home lobby.
        /// </summary>
        const string Salon = "caylakzade", Card = "HomeView/LobbyContainer/Caylakzade(Clone)";
        /// <summary>
        /// Seats is the path prefix of the first row in the salon's table list. Hand is the
        /// container of the player's cards, so its child count is the number of cards in hand.
        /// </summary>
        const string Seats = "RoomView/RoomList/content/RoomItemPrefab(Clone)/", Hand = "Pisti/IngameView/BottomCardContainer";

        /// <summary>
        /// Chooses the typed Put by each value's runtime type: int, bool and nested SFSObject are
        /// checked in that order, and anything else is cast to string. A value of another type,
        /// such as a long, therefore throws InvalidCastException.
        /// </summary>
        static SFSObject Params(params (string key, object value)[] pairs)
        {
            var o = new SFSObject();
            foreach (var (key, value) in pairs)
                if (value is int i) o.PutInt(key, i);
                else if (value is bool b) o.PutBool(key, b);
                else if (value is SFSObject x) o.PutSFSObject(key, x);
                else o.PutUtfString(key, (string)value);
            return o;
        }

        // A peer in the salon who opens a two-seat table there ("Masa1" for the first), with this turn time.
        static Peer Owner(Play play, string name = "ali", int timer = 0)
        {
            var peer = new Peer(play, name);
            peer.Join(Salon, play);
            // $CGR carries the table settings. Only timer differs between callers: it is 0 by
            // default and 1 in the turn-timeout test.
            peer.Send("$CGR", Params(("point", 100), ("type", 2), ("timer", timer), ("gs", 101), ("sc", 10),
                ("boolArr", Params(("cb1", true), ("cb2", true), ("cb3", true), ("cb5", true)))));
            // Table can only change while Until processes the registered peers' events, so this
            // wait is also what lets the peer see its new table.
            play.Until(() => peer.Table != null);
            return peer;
        }

        static void EnterSalon(Play play)
        {
            // A non-empty room title is the sign that the salon view is up and filled.
            play.LogInAsGuest();
            play.Click(Card);
            play.Until(() => !string.IsNullOrEmpty(play.Text("RoomView/TitleText")));
        }

        // The player takes the empty seat of the peer's table from the salon's table list.
        static void Sit(Play play)
        {
            EnterSalon(play);
            // NoText appears once the peer's table row is listed. The owner holds the top seat, so
            // the bottom seat is the free one.
            play.Until(() => !string.IsNullOrEmpty(play.Text(Seats + "NoText")));
            play.Click(Seats + "SeatBottom");
            // Finishes only when the game view shows "asd" in the bottom seat, which means the
            // join reached the table view.
            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "asd");
        }

        // The player opens a table of its own: quick play in an empty salon.
        static void OwnTable(Play play)
        {
            EnterSalon(play);
            // In a salon with no tables, quick play opens a table owned by the player. The wait
            // needs both the model's ownership flag and the bots prompt.
            play.Click("RoomView/PlayNowButton");
            play.Until(() => play.Get<IIngameModel>().AmIOwner && Scene.Find("PlayWithBotsView") != null);
        }

        /// <summary>
        /// Returns, in hierarchy order, the texts of all TextMeshProUGUI descendants under path
        /// with the given name, so a list's rows can be compared in one call.
        /// </summary>
        static string[] Texts(string path, string name) =>
            Scene.Find(path).GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.name == name).Select(t => t.text).ToArray();

        /// <summary>
        /// The ?. makes a missing hand count as not my turn: null &gt; 0 is false for a nullable
        /// int.
        /// </summary>
        static bool MyTurn(Play play) => play.Get<IIngameModel>().ActiveSlot == play.Get<IIngameModel>().Slot && Scene.Find(Hand)?.transform.childCount > 0;

        // Plays the peer's seat: on its turn ($SS or $TC "ns") it throws the first card of its hand ($SS "oc").
        static Action Plays(Peer peer, int seat)
        {
            // seen is the index of the next unread peer event, so each event is handled once
            // across calls. turn holds the last announced next seat, and hand holds the cards the
            // peer is known to hold.
            int seen = 0, turn = 0;
            var hand = new List<int>();
            return () =>
            {
                for (; seen < peer.Events.Count; seen++)
                {
                    var e = peer.Events[seen];
                    if (e.Type != SFSEvent.EXTENSION_RESPONSE) continue;
                    var p = (ISFSObject)e.Params["params"];
                    // $SS adds its "oc" cards to the hand. A $TC from this seat removes the card
                    // "s" it threw. Any other command is skipped by continue, before turn is read.
                    if ((string)e.Params["cmd"] == "$SS") hand.AddRange(p.GetIntArray("oc"));
                    else if ((string)e.Params["cmd"] != "$TC") continue;
                    else if (p.GetInt("sl") == seat) hand.Remove(p.GetInt("s"));
                    // Both $SS and $TC set turn from "ns". For example, a $TC with sl 2 and ns 1
                    // leaves the hand as it is and sets turn to 1, so the next call on seat 1
                    // throws a card.
                    turn = p.GetInt("ns");
                }
                // Acts only on this seat's turn and with a card in hand. A hand not dealt yet
                // waits.
                if (turn != seat || hand.Count == 0) return;
                peer.Send("$TC", Params(("s", hand[0])), peer.Table);
                // The reset keeps the same turn from being played twice before the server's $TC
                // for it arrives; that $TC's "ns" sets turn again.
                turn = 0;
            };
        }

        // The owner peer at seat 1 starts the game the seated player has joined (the player's countdown sends its $SG).
        static Action Start(Play play, Peer peer)
        {
            // $SGT reaching the peer shows the player's countdown has run, so the $SG for slot 1
            // is sent only after it.
            play.Until(() => peer.Last("$SGT") != null);
            peer.Send("$SG", Params(("slotId", 1)), peer.Table);
            var plays = Plays(peer, 1);
            // The peer plays inside the condition, so its turns are answered while the test waits
            // for the player's turn.
            play.Until(() => { plays(); return MyTurn(play); });
            // The closure is returned so the caller keeps pumping with the same seen index and
            // hand.
            return plays;
        }

        [Fact]
        public void TappingASalonCardOpensTheSalonWithItsTitle()
        {
            using var play = new Play();

            EnterSalon(play);

            // The displayed title has Turkish letters, while the room is joined under the ASCII
            // name.
            Assert.Equal("Çaylakzade", play.Text("RoomView/TitleText"));
            Assert.Null(Scene.Find("LoadingView"));
            Assert.Equal(Salon, play.Get<IRoomService>().CurrentRoom.Name);
        }

        [Fact]
        public void AFullSalonAnswersWithTheFullAlertAtOnce()
        {
            using var play = new Play();
            play.LogInAsGuest();
            // Fills the salon's user list with SalonSize blank users under the zone lock, so the
            // server sees it full before the tap. The 5-second limit checks that the answer comes
            // quickly.
            lock (play.Server.Zone) play.Server.Zone.GetRoomByName(Salon).Users.AddRange(Enumerable.Range(0, Zone.SalonSize).Select(_ => new ZoneUser()));

            play.Click(Card);

            play.Until(() => !string.IsNullOrEmpty(play.Text("AlertView/Text")), 5);
            Assert.StartsWith("Bu salon doludur.", play.Text("AlertView/Text"));
            Assert.Null(Scene.Find("LoadingView"));
            Assert.Null(Scene.Find("RoomView"));
        }

        [Fact]
        public void TheSalonsUserListOpensWithWhoIsInAndFollowsWhoComesAndGoes()
        {
            using var play = new Play();
            var ali = new Peer(play, "ali");
            ali.Join(Salon, play);
            const string list = "RoomView/UserListContainer/RoomUserListView";

            EnterSalon(play);

            // SequenceEqual checks both the names and their order.
            play.Until(() => Texts(list, "UsernameText").SequenceEqual(new[] { "ali", "asd" }));
            Assert.Equal("Salondakiler", play.Text(list + "/UserListText"));
            new Peer(play, "can").Join(Salon, play);
            play.Until(() => Texts(list, "UsernameText").SequenceEqual(new[] { "ali", "asd", "can" }));
            // ali leaves through a plain SmartFox LeaveRoomRequest, not an extension command.
            ali.Client.Send(new LeaveRoomRequest(ali.Client.GetRoomByName(Salon)));
            play.Until(() => Texts(list, "UsernameText").SequenceEqual(new[] { "asd", "can" }));
        }

        [Fact]
        public void TheBackButtonLeavesTheSalonForHome()
        {
            using var play = new Play();
            EnterSalon(play);

            play.Click("RoomView/BackButton");

            play.Until(() => Scene.Find("RoomView") == null && Scene.Find("HomeView") != null);
            Assert.Null(Scene.Find("LoadingView"));
            Assert.Empty(play.Get<IRoomService>().JoinedRooms);
            lock (play.Server.Zone) Assert.Empty(play.Server.Zone.GetRoomByName(Salon).Users);
        }

        [Fact]
        public void QuickPlayFromHomeSeatsTheUserAtTheOpenTableOfTheBusySalon()
        {
            using var play = new Play();
            Owner(play);
            play.LogInAsGuest();
            // Waits for the lobby container's ActiveIndex to pass 0 before the name check and the
            // tap.
            play.Until(() => Scene.Find("HomeView/LobbyContainer").GetComponent<LobbyContainerView>().ActiveIndex > 0);
            // A salon name not in the room list asks for nothing.
            play.Get<IRoomService>().PlayNow("yenisalon");

            play.Click("HomeView/PlayNowButton");

            // Slot 2 follows because the owner's table has the owner in slot 1.
            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "asd");
            Assert.Equal("ali", play.Text("IngameView/PlayerTop/UsernameText"));
            Assert.Equal(Salon, play.Get<IRoomService>().CurrentRoom.Name);
            Assert.Equal(2, play.Get<IIngameModel>().Slot);
            Assert.Null(Scene.Find("LoadingView"));
        }

        [Fact]
        public void TheTableListFollowsATableOpenedChangedAndClosedInTheSalon()
        {
            using var play = new Play();
            EnterSalon(play);
            // Asks to create a game with a salon name not in the room list and empty params. The
            // later checks show the list holds only ali's table.
            play.Get<IRoomService>().CreateGame("yenisalon", new SFSObject());

            var owner = Owner(play);
            play.Until(() => play.Text(Seats + "SeatTop/NameText") == "ali");
            // The row number 1 comes from the table name Masa1.
            Assert.Equal("1", play.Text(Seats + "NoText"));
            // The seat, once shown, loads the user's photo (the stand-in's 1x1 image).
            play.Until(() => Scene.Find(Seats + "SeatTop/ProfilePicture").GetComponent<RawImage>().texture.width == 1);
            Assert.Null(Scene.Find(Seats + "SeatBottom/NameText"));

            var guest = new Peer(play, "veli");
            guest.Join(Salon, play);
            // $JR seats the peer at slot 2 of Masa1 directly, without the table list.
            guest.Send("$JR", Params(("roomId", "Masa1"), ("slotId", 2)));
            play.Until(() => play.Text(Seats + "SeatBottom/NameText") == "veli");
            // Its photo shown, the seat is left and taken by another while the row is out of view: the new photo loads.
            var photo = Scene.Find(Seats + "SeatBottom/ProfilePicture").GetComponent<RawImage>();
            // Waits for both the photo and the guest's table room, so the LeaveRoomRequest below
            // has a room to leave.
            play.Until(() => photo.texture.width == 1 && guest.Table != null);
            // Both photos are 1 pixel wide, so the reload is detected by reference: the new
            // texture must differ from this one.
            var former = photo.texture;
            var row = Scene.Find(Seats.TrimEnd('/')).GetComponent<RoomListItemView>();
            guest.Client.Send(new LeaveRoomRequest(guest.Table));
            play.Until(() => Scene.Find(Seats + "SeatBottom/NameText") == null);
            row.gameObject.SetActive(false);
            guest = new Peer(play, "can");
            guest.Join(Salon, play);
            guest.Send("$JR", Params(("roomId", "Masa1"), ("slotId", 2)));
            // While the row is hidden, the name is read from the row's view field rather than by
            // path.
            play.Until(() => row.SeatBottom.NameText.text == "can");
            // A short pause with the row still hidden, before reactivating it.
            play.Frames(0.2);
            row.gameObject.SetActive(true);
            play.Until(() => photo.texture.width == 1 && photo.texture != former);

            owner.Client.Send(new LeaveRoomRequest(owner.Table));
            guest.Client.Send(new LeaveRoomRequest(guest.Table));
            // With both users gone, the table closes and its row leaves the list.
            play.Until(() => Scene.Find(Seats + "NoText") == null);
        }

        [Fact]
        public void TappingAnEmptySeatSeatsTheUserAtTheTableAndTheCountdownStarts()
        {
            using var play = new Play();
            var ali = Owner(play);

            Sit(play);

            Assert.Equal("ali", play.Text("IngameView/PlayerTop/UsernameText"));
            Assert.Equal(2, play.Get<IIngameModel>().Slot);
            play.Until(() => play.Text("GameStartingView/InfoText") == "Masa sahibinin oyunu başlatması bekleniyor");
            // Checked on the server side: the table's slot2 room variable carries the player's
            // name.
            play.Until(() => ali.Table.GetVariable("slot2").GetSFSObjectValue().GetUtfString("userName") == "asd");
        }

        [Fact]
        public void WatchingATableShowsItFromTheOwnersSeat()
        {
            using var play = new Play();
            Owner(play);
            EnterSalon(play);

            play.Click(Seats + "SpectateButton");

            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "ali");
            Assert.True(play.Get<IIngameModel>().AmISpectator);
            // A watcher sees the free top seat offering the play container with its "Otur" label.
            Assert.Equal("Otur", play.Text("IngameView/PlayerTop/PlayText"));
            Assert.NotNull(Scene.Find("IngameView/PlayerTop/PlayContainer"));
        }

        [Fact]
        public void AWatcherTappingTheEmptySeatSitsDown()
        {
            using var play = new Play();
            Owner(play);
            EnterSalon(play);
            play.Click(Seats + "SpectateButton");
            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "ali");

            play.Click("IngameView/PlayerTop");

            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "asd");
            Assert.False(play.Get<IIngameModel>().AmISpectator);
            Assert.Equal(2, play.Get<IIngameModel>().Slot);
            Assert.Equal("ali", play.Text("IngameView/PlayerTop/UsernameText"));
        }

        [Fact]
        public void AnInvitationClosesOnItsTimeoutAndOnDeclineAndAcceptingJoinsTheTable()
        {
            using var play = new Play();
            EnterSalon(play);
            var ali = Owner(play);
            var can = Owner(play, "can");
            var veli = Owner(play, "veli");
            // Invites the player to the peer's table. seconds is the expiry, and roomName goes in
            // the params.
            void Invite(Peer peer, int seconds) => peer.Client.Send(new InviteUsersRequest(
                new List<object> { peer.Client.UserManager.GetUserByName("asd") }, seconds, Params(("roomName", peer.Table.Name))));

            Invite(ali, 1);
            // The info text names table 1, taken from ali's table name Masa1.
            play.Until(() => play.Text("InviteRequestView/InfoText") == "Sizi 1 nolu masaya davet ediyor...");
            Assert.Equal("ali", play.Text("InviteRequestView/UsernameText"));
            play.Until(() => Scene.Find("InviteRequestView") == null);
            // With invitations off in the saved settings, none comes.
            void Invitations(int on)
            {
                play.Get<ISmartFoxService>().Settings.Invitation = on;
                play.Get<ISmartFoxService>().SaveSettings();
                // Waits until ali's client sees the new value in the player's "settings" user
                // variable, so the server has it before the next invitation.
                play.Until(() => ali.Client.UserManager.GetUserByName("asd").GetVariable("settings").GetSFSObjectValue().GetInt("invitation") == on);
            }
            Invitations(0);
            Invite(ali, 10);
            // A full second of frames shows that no invitation view opened.
            play.Frames(1);
            Assert.Null(Scene.Find("InviteRequestView"));
            Invitations(1);
            Invite(ali, 10);
            play.Click("InviteRequestView/DeclineButton");
            play.Until(() => Scene.Find("InviteRequestView") == null);
            play.Until(() => ali.Events.Any(e => e.Type == SFSEvent.INVITATION_REPLY && (int)e.Params["reply"] == (int)InvitationReply.REFUSE));

            // Declined as its time runs out, with another queued: the next one shows and waits for its answer.
            Invite(veli, 1);
            play.Until(() => play.Text("InviteRequestView/UsernameText") == "veli");
            Invite(can, 10);
            var bar = Scene.Find("InviteRequestView/TimerBarMask").GetComponent<RectTransform>();
            // A width strictly between 0 and 100 shows veli's 1-second timer bar counting down
            // when the decline is tapped.
            play.Until(() => bar.sizeDelta.x > 0 && bar.sizeDelta.x < 100);
            play.Click("InviteRequestView/DeclineButton");
            play.Until(() => play.Text("InviteRequestView/UsernameText") == "can");
            // The pause lets veli's 1-second expiry pass. The later accept then shows that can's
            // view outlived it.
            play.Frames(0.7);
            play.Click("InviteRequestView/AcceptButton");
            play.Until(() => play.Text("IngameView/PlayerTop/UsernameText") == "can");
            // can's table is Masa2 because ali opened the first table before can and veli.
            Assert.Equal("Masa2", play.Get<IRoomService>().CurrentGame.Name);
        }

        [Fact]
        public void TheOwnerInvitesAUserOfTheSalonFromTheEmptySeat()
        {
            using var play = new Play();
            OwnTable(play);
            var ali = new Peer(play, "ali");
            ali.Join(Salon, play);

            // As owner, tapping the empty top seat opens the list of salon users to invite.
            play.Click("IngameView/PlayerTop");
            play.Until(() => play.Text("InviteView/Scroller/content/InviteUserItemPrefab(Clone)/UsernameText") == "ali");
            play.Click("InviteView/Scroller/content/InviteUserItemPrefab(Clone)/InviteButton");

            play.Until(() => ali.Events.Any(e => e.Type == SFSEvent.INVITATION));
            var invitation = (Invitation)ali.Events.Last(e => e.Type == SFSEvent.INVITATION).Params["invitation"];
            Assert.Equal(play.Get<IRoomService>().CurrentGame.Name, invitation.Params.GetUtfString("roomName"));
            // Once sent, that user's invite button is disabled.
            Assert.False(Scene.Find("InviteView/Scroller/content/InviteUserItemPrefab(Clone)/InviteButton").GetComponent<UnityEngine.UI.Button>().interactable);
            // ali accepts with the invitation's own params, so roomName goes back with the reply.
            ali.Client.Send(new InvitationReplyRequest(invitation, InvitationReply.ACCEPT, invitation.Params));
            play.Until(() => play.Text("IngameView/PlayerTop/UsernameText") == "ali");
        }

        [Fact]
        public void TheOwnerRemovesAUserFromTheTableByTheChatPanelsUserList()
        {
            using var play = new Play();
            OwnTable(play);
            var ali = new Peer(play, "ali");
            // ali joins the player's table at slot 2 without entering the salon first.
            ali.Send("$JR", Params(("roomId", play.Get<IRoomService>().CurrentGame.Name), ("slotId", 2)));
            play.Until(() => play.Text("IngameView/PlayerTop/UsernameText") == "ali");

            // The seat has no default picture: emptied, it hides the picture area; taken again, it shows it.
            Scene.Find("IngameView/PlayerTop").GetComponent<IngamePlayerView>().DefaultPicture = null;
            play.Click("IngameView/RoomChatButton");
            play.Until(() => Scene.Find("IngameView/ChatPanelView/UserContainer/UserItemPrefab(Clone)/ActionButton") != null);
            // The action button on ali's row in the chat panel removes him from the table.
            play.Click("IngameView/ChatPanelView/UserContainer/UserItemPrefab(Clone)/ActionButton");

            play.Until(() => ali.Table == null && play.Text("IngameView/PlayerTop/UsernameText") == "");
            // ali receives a $KUFG naming him.
            Assert.Equal("ali", ali.Last("$KUFG").GetUtfString("userName"));
            Assert.Null(Scene.Find("IngameView/PlayerTop/ProfilePictureContainer"));
            new Peer(play, "can").Send("$JR", Params(("roomId", play.Get<IRoomService>().CurrentGame.Name), ("slotId", 2)));
            play.Until(() => play.Text("IngameView/PlayerTop/UsernameText") == "can");
            Assert.NotNull(Scene.Find("IngameView/PlayerTop/ProfilePictureContainer"));
        }

        [Fact]
        public void AUserRemovedByTheOwnerIsToldSoAndIsBackInTheSalon()
        {
            using var play = new Play();
            var ali = Owner(play);
            Sit(play);

            // The owner sends $KUFG naming the player.
            ali.Send("$KUFG", Params(("userName", "asd")));

            play.Until(() => play.Text("AlertView/Text") == "Masa sahibi sizi masadan çıkardı.");
            play.Until(() => Scene.Find("IngameView") == null && Scene.Find("RoomView") != null);
            Assert.Null(play.Get<IRoomService>().CurrentGame);
        }

        [Fact]
        public void WhenTheTurnTimeRunsOutACardIsPlayedForTheUserAndTheThirdMissLeavesTheTable()
        {
            using var play = new Play();
            var ali = Owner(play, timer: 1);
            Sit(play);
            var plays = Start(play, ali);

            int cards = 4;
            // Pumps ali's plays each frame and records the hand size until the game view closes.
            // The ?? keeps the last count once the hand is gone. With a 1-second timer and three
            // misses, the limit is 20 seconds.
            play.Until(() => { plays(); cards = Scene.Find(Hand)?.transform.childCount ?? cards; return Scene.Find("IngameView") == null; }, 20);
            // Two cards were played by the timer; the third miss left the table.
            Assert.Equal(2, cards);
            Assert.Equal("Art arda 3 kez oynamadığınız için oyundan çıkarıldınız.", play.Text("AlertView/Text"));
            Assert.Null(play.Get<IRoomService>().CurrentGame);
            Assert.NotNull(Scene.Find("RoomView"));
        }
    }
}
