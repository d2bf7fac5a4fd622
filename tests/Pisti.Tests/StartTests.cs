/*
 * Drives the client through its start-up path against an in-process game server, with each test
 * building a fresh Play harness and disposing it at the end. Tests advance time with Frames or
 * poll with Until, then read the scene by path through Scene.Find and play.Text. They also reach
 * the server's zone directly and lock it around every write. The first test starts the server
 * late; the others start it with the harness and log in as the guest first.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using GameServer;
using Player;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 1, 2, 6, 8 and 49: from the splash to the home view and back to the login view.
    public class StartTests
    {
        [Fact]
        public void TheSplashRetriesUntilTheServerIsUpThenConnectsAndOpensTheLoginView()
        {
            // With startServer false nothing listens yet, so 1.5 seconds of frames must still
            // leave the splash showing.
            using var play = new Play(startServer: false);
            play.Frames(1.5);
            Assert.NotNull(Scene.Find("SplashView"));

            // Starting on play.Port, the port the client dials, is what lets the splash's next
            // attempt connect.
            play.Server.Start(play.Port);

            play.Until(() => Scene.Find("LoginView/GuestLoginButton") != null);
            Assert.Null(Scene.Find("SplashView"));
            Assert.True(play.Get<ISmartFoxService>().Client.IsConnected);
        }

        [Fact]
        public void TheGuestButtonLogsInAndHomeShowsTheUsersNameAndPoints()
        {
            using var play = new Play();

            play.LogInAsGuest();

            Assert.Equal("asd", play.Text("HomeView/NameText"));
            Assert.Equal("100000", play.Text("HomeView/PointsText"));
            Assert.Null(Scene.Find("LoginView"));
            Assert.Equal("guest", PlayerPrefs.GetString("loginType"));
        }

        [Fact]
        public void LoggingOutReturnsToTheLoginViewWithoutLoggingInAgain()
        {
            using var play = new Play();
            play.LogInAsGuest();

            play.Click("HomeView/DisconnectButton");

            play.Until(() => Scene.Find("LoginView/GuestLoginButton") != null);
            play.Frames(1);
            Assert.Null(Scene.Find("HomeView"));
            Assert.False(PlayerPrefs.HasKey("loginType"));
            Assert.Empty(play.Server.Zone.Users);
        }

        [Fact]
        public void HomeShowsTheSalonCardsWithTheirBetRangesAndPlayerCounts()
        {
            using var play = new Play();
            // Two users placed in this salon before login must come back as its player count,
            // shown as "2 Oyuncu".
            lock (play.Server.Zone) play.Server.Zone.GetRoomByName("beyzade").Users.AddRange(new[] { new ZoneUser(), new ZoneUser() });
            play.Until(() => Scene.Find("LoginView/GuestLoginButton") != null);
            int lists = 0;
            // Registered before login so no response is missed; it counts only extension responses
            // whose cmd is "$GL".
            play.Get<ISmartFoxService>().Client.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => lists += (string)e.Params["cmd"] == "$GL" ? 1 : 0);

            play.LogInAsGuest();
            // The login asks for the salons once, and the home's first show starts its refresh with a request.
            play.Until(() => lists == 2);

            for (int i = 0; i < Zone.Salons.Length; i++)
            {
                // Card paths are the salon name with its first letter upper-cased, plus the clone
                // suffix, e.g. "beyzade" gives "Beyzade(Clone)".
                string card = "HomeView/LobbyContainer/" + char.ToUpper(Zone.Salons[i][0]) + Zone.Salons[i].Substring(1) + "(Clone)";
                // The card texts fill in after the list arrives, so each card is awaited before
                // its values are checked.
                play.Until(() => !string.IsNullOrEmpty(play.Text(card + "/BetRangeText")));
                Assert.Equal(Zone.SalonBets[i], play.Text(card + "/BetRangeText"));
                Assert.Equal(Zone.Salons[i] == "beyzade" ? "2 Oyuncu" : "0 Oyuncu", play.Text(card + "/UserCountText"));
            }
        }

        [Fact]
        public void APointsChangeCountsUpToTheNewTotalOnHome()
        {
            using var play = new Play();
            play.LogInAsGuest();
            var points = new SFSObject();
            points.PutInt("point", 150000);

            lock (play.Server.Zone) play.Server.Zone.SetUserVariables(play.Server.Zone.GetUserByName("asd"), points);

            // A value strictly between 100000 and 150000 shows the total counts up instead of
            // jumping; the final wait then requires it to stop exactly at 150000.
            play.Until(() => int.Parse(play.Text("HomeView/PointsText")) > 100000);
            Assert.True(int.Parse(play.Text("HomeView/PointsText")) < 150000);
            play.Until(() => play.Text("HomeView/PointsText") == "150000");
            Assert.Equal("asd", play.Text("HomeView/NameText"));
        }
    }
}
