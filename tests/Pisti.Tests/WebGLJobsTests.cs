/*
 * Runs the browser build of the client against the in-process server and checks its page-specific
 * UI. This covers view scaling, the bottom bar's leaderboard and friends lists, the side chat
 * panel at a table and the floating salon chat window. Salon and Table are shared steps: Salon
 * logs the guest in and enters a salon, and Table builds on it to open a table; each waits on the
 * scene before returning. Peer objects act as further connected clients, sending extension
 * commands and recording the events they receive, so a test can check both ends. Paths built from
 * the Bar, Side and Window prefixes address the bottom bar, the side panel and the chat window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.RoomViews;
using Assets.UIExtensions;
using Player;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Views = Assets.Game.Scripts.Views;

namespace Pisti.Tests
{
    // Jobs 65-68: the browser build (the player's webgl scene): scaled views, the bottom bar, the table chat side panel
    // and the salon chat window at a table. The player is the guest "asd".
    public class WebGLJobsTests
    {
        /// <summary>
        /// Scene.Find path prefixes; each ends with a slash so a child name can be appended
        /// directly.
        /// </summary>
        const string Bar = "WebGLBottomView/", Side = "WebGLContainerView/ChatContainer/WebGLGameChatView/", Window = "WebGLContainerView/WebGLIngameRoomChatView/";

        /// <summary>
        /// Builds an SFSObject from alternating keys and values, e.g. ("roomId", "x") puts roomId =
        /// "x"; arguments must come in pairs.
        /// </summary>
        static SFSObject Params(params string[] pairs)
        {
            var o = new SFSObject();
            for (int i = 0; i < pairs.Length; i += 2) o.PutUtfString(pairs[i], pairs[i + 1]);
            return o;
        }

        // Logs in with 30 played games (chat needs VIP or 30 games) and enters Çaylakzade.
        static void Salon(Play play)
        {
            play.LogInAsGuest();
            // The count is set on the server, so the wait makes sure the client's own user has
            // received it before the salon is entered.
            play.Server.Zone.SetPlayedGames("asd", 30);
            play.Until(() => play.Get<ISmartFoxService>().Me.PlayedGames() == 30);
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            play.Until(() => play.Text("RoomView/TitleText") == "Çaylakzade");
            // The salon's second resize pass (0.05 s) moves the user list home; a table opened before it would lose the list.
            play.Frames(0.1);
        }

        // From the salon to a table of the player's own (quick play in an empty salon): the side panel shows.
        static void Table(Play play)
        {
            Salon(play);
            play.Click("RoomView/PlayNowButton");
            // The side panel's input appearing marks that the table view is open.
            play.Until(() => Scene.Find(Side + "Input") != null);
        }

        /// <summary>
        /// Returns the texts of every TextMeshProUGUI under the path in hierarchy order; the tests
        /// take the last entry as the newest line.
        /// </summary>
        static string[] Lines(string path) => Scene.Find(path).GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

        [Fact]
        public void EachNewViewIsScaledForThePageAndReported()
        {
            using var play = new Play(webgl: true);
            var reported = new List<MonoBehaviour>();
            play.Get<ViewResizedForWebGLSignal>().AddListener(reported.Add);

            Salon(play);

            var salon = Scene.Find("RoomView").GetComponent<RectTransform>();
            // The salon view is shrunk to 0.7 and its offsets are set to 196 by 130 on each side.
            Assert.Equal(new Vector3(0.7f, 0.7f, 1), salon.localScale);
            Assert.Equal((new Vector2(-196, -130), new Vector2(196, 130)), (salon.offsetMin, salon.offsetMax));
            // Views are reported after they are resized, so the salon's report is awaited.
            play.Until(() => reported.OfType<Views.RoomView>().Any());
            Assert.Contains(reported, v => v is Views.HomeView);
            // The salon's user list keeps its size, in the salon's container.
            Assert.Equal(Vector3.one, Scene.Find("RoomView/UserListContainer/RoomUserListView").transform.localScale);
            // The user list keeps its size and so is never reported as resized.
            Assert.DoesNotContain(reported, v => v is RoomUserListView);
            // The salon chat's input opens with the second click.
            play.Click("RoomView/ChatActivateButton");
            // The first click does not open the input; the placeholder is only checked after the
            // second.
            play.Click("RoomView/ChatActivateButton");
            Assert.Equal("Mesajınızı giriniz...", play.Text("RoomView/ChatInput/placeholder"));
        }

        [Fact]
        public void TheBottomBarListsTheLeaderboardAndTheFriendsAndSendsChipsAndInvitations()
        {
            using var play = new Play(webgl: true);
            var asd = new Peer(play, "asd");
            var ali = new Peer(play, "ali");
            // Makes the two peers friends through the server before the client logs in: one peer
            // sends a request, the other answers, and the wait ends once the requester's friends
            // data contains the second user.
            asd.Send("$FR", Params("receiverId", "ali", "status", "request", "type", "add"));
            play.Until(() => ali.Last("$FR") != null);
            ali.Send("$FR", Params("senderId", "ali", "receiverId", "asd", "status", "response", "type", "add"));
            play.Until(() => asd.Last("$FFS")?.ContainsKey("ali") == true);
            // The peer holding the guest's name disconnects, and the wait ensures the zone has
            // dropped it before the client logs in under that name.
            asd.Client.Disconnect();
            play.Until(() => { lock (play.Server.Zone) return play.Server.Zone.GetUserByName("asd") == null; });
            // Raising the second user's stored points to 200000 puts them first, ahead of the
            // guest's 100000, shown as 200.0K and 100.0K.
            lock (play.Server.Zone) play.Server.Zone.UserRecords["ali"].PutInt("point", 200000);
            play.LogInAsGuest();

            const string top = Bar + "Top25Scroller/content/ListItemPrefab(Clone)", friend = Bar + "FriendsScroller/content/ListItemPrefab(Clone)";
            // "#2" picks the second sibling with that name, as in every path in these tests.
            play.Until(() => play.Text(top + "#2/NameText") == "asd");
            Assert.Equal(new[] { "1 ali 200.0K", "2 asd 100.0K" }, new[] { top, top + "#2" }.Select(r => play.Text(r + "/OrderText") + " " + play.Text(r + "/NameText") + " " + play.Text(r + "/PointsText")));
            // Leaderboard rows have no send button; only friend rows do.
            Assert.Null(Scene.Find(top + "/SendButton"));
            play.Click(Bar + "FriendsButton");
            Assert.Null(Scene.Find(Bar + "Top25Scroller"));
            play.Until(() => play.Text(friend + "/NameText") == "ali");
            play.Click(friend + "/SendButton");
            // Sending chips moves 1000 points: the guest drops from 100000 to 99000 and the friend
            // rises from 200000 to 201000. The button is then disabled.
            play.Until(() => play.Text("HomeView/PointsText") == "99000");
            lock (play.Server.Zone) Assert.Equal(201000, play.Server.Zone.UserRecords["ali"].GetInt("point"));
            Assert.False(Scene.Find(friend + "/SendButton").GetComponent<Button>().interactable);

            var log = new StringWriter();
            TextWriter error = Console.Error;
            // The invite request shows up as a line on standard error, so the stream is captured;
            // restoring it in finally keeps it intact even if the click throws.
            Console.SetError(log);
            try
            {
                play.Click(Bar + "InviteButton");
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Contains("FB.AppRequest: Haydi Pişti oynamaya", log.ToString());
        }

        [Fact]
        public void TheTableChatSidePanelSendsToTheTableAndListsPlayersAndSpectators()
        {
            using var play = new Play(webgl: true);
            Table(play);
            var ali = new Peer(play, "ali");
            // The second peer joins the guest's current table as a spectator, so it must appear in
            // the spectator list, not among the players.
            var spectate = Params("roomId", play.Get<IRoomService>().CurrentGame.Name);
            spectate.PutBool("isSpectator", true);
            ali.Send("$JR", spectate);

            play.Until(() => play.Text(Side + "SpectatorContainer/UserPrefab(Clone)/UsernameText") == "ali");
            Assert.Equal("asd", play.Text(Side + "UserContainer/UserPrefab(Clone)/UsernameText"));
            Assert.NotNull(Scene.Find(Side + "SpectatorContainer/UserPrefab(Clone)/ActionButton"));
            play.Type(Side + "Input", "hoş geldin");
            play.Click(Side + "SendButton");

            play.Until(() => ali.Events.Any(e => e.Type == SFSEvent.PUBLIC_MESSAGE && (string)e.Params["message"] == "hoş geldin"));
            // The guest's own lines carry black colour tags on name and text, while join notices
            // use a green system name and grey text.
            play.Until(() => Lines(Side + "MessageArea/content").LastOrDefault() == "<color=#000000FF>asd</color>: <color=#000000FF>hoş geldin</color>");
            Assert.Contains("<color=#009900FF>Sistem</color>: <color=#666666FF>ali masaya girdi.</color>", Lines(Side + "MessageArea/content"));

            // The salon's user list sits in the table's container, which the list button opens and closes.
            play.Click(Side + "RoomUserListButton");
            play.Until(() => play.Text("IngameView/RoomUserListContainer/RoomUserListView/Scroller/content/ItemPrefab(Clone)/UsernameText") == "asd");
            play.Click(Side + "RoomUserListButton");
            // The second click removes the container, not just the list inside it.
            Assert.Null(Scene.Find("IngameView/RoomUserListContainer"));

            // At a second table the button still opens and closes the list, and back in the salon there is one list.
            play.Click("IngameView/QuitButton");
            play.Until(() => Scene.Find("IngameView") == null);
            play.Click("RoomView/PlayNowButton");
            play.Until(() => Scene.Find("IngameView") != null);
            play.Click(Side + "RoomUserListButton");
            play.Until(() => Scene.Find("IngameView/RoomUserListContainer/RoomUserListView") != null);
            play.Click(Side + "RoomUserListButton");
            Assert.Null(Scene.Find("IngameView/RoomUserListContainer"));
            play.Click("IngameView/QuitButton");
            play.Until(() => Scene.Find("RoomView/UserListContainer/RoomUserListView") != null);
            Assert.Null(Scene.Find("RoomView/UserListContainer/RoomUserListView#2"));
        }

        [Fact]
        public void TheSalonChatWindowOpensAtATableAndTalksWithTheSalon()
        {
            using var play = new Play(webgl: true);
            var ali = new Peer(play, "ali");
            // The peer is in the salon before the guest arrives, so it receives the guest's salon
            // message.
            ali.Join("caylakzade", play);
            Table(play);
            // The window stays closed until its button on the side panel is clicked.
            Assert.Null(Scene.Find(Window + "Input"));

            play.Click(Side + "RoomChatButton");
            play.Type(Window + "Input", "selam salon");
            play.Click(Window + "SendButton");
            play.Until(() => ali.Events.Any(e => e.Type == SFSEvent.PUBLIC_MESSAGE && (string)e.Params["message"] == "selam salon"));
            // The reply goes to the salon room itself, not to the table.
            ali.Client.Send(new PublicMessageRequest("aleyküm selam", null, ali.Client.GetRoomByName("caylakzade")));

            play.Until(() => Lines(Window + "MessageArea/content").LastOrDefault() == "ali: aleyküm selam");
            // Salon talk must not leak into the table's side panel.
            Assert.DoesNotContain(Lines(Side + "MessageArea/content"), l => l.Contains("selam"));

            // Dragged by its handle on a canvas scaled for the screen, the window keeps under the pointer.
            Scene.Find("WebGLContainerView").transform.parent.localScale = new Vector3(0.5f, 0.5f, 1);
            Transform window = Scene.Find(Window + "MoverButton").transform.parent;
            Vector3 start = window.position;
            Input.mousePosition = new Vector3(100, 100);
            // Holding the button through the frames keeps the drag going; releasing it ends the
            // drag before the check.
            Input.mouseButtonHeld = true;
            // The drag starts with a direct pointer-down on the handle, from the mouse position
            // set above.
            Scene.Find(Window + "MoverButton").GetComponent<UIPointerHandlers>().OnPointerDown(new PointerEventData());
            Input.mousePosition = new Vector3(300, 200);
            play.Frames(0.05);
            Input.mouseButtonHeld = false;
            Assert.Equal(start + new Vector3(200, 100), window.position);
            play.Click(Window + "CloseButton");
            Assert.Null(Scene.Find(Window + "Input"));
        }
    }
}
