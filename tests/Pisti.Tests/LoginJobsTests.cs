/*
 * Checks the Facebook and member logins, the automatic login on the next start, the recovery after
 * the server stops, the keep-alive and the generic alert with its buttons. Each test builds its
 * own Play, drives it by clicking or typing at scene paths, and polls with Until. Server-side
 * state is read through play.Server.Zone. A Peer holding a name makes the client's login with that
 * name fail.
 */
using System;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Views.AlertViews;
using Player;
using UnityEngine;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 3, 4, 5, 7, 63 and 64: the other logins, the next start, a lost connection, the keep-alive and the alerts.
    public class LoginJobsTests
    {
        [Fact]
        public void TheFacebookButtonLogsInTheFacebookUsersAccount()
        {
            using var play = new Play();

            play.Click("LoginView/FacebookLoginButton");

            // The Facebook login shows a numeric id as the name and saves the login type for the
            // next start.
            play.Until(() => play.Text("HomeView/NameText") == "100000000000001");
            Assert.Equal("facebook", PlayerPrefs.GetString("loginType"));
        }

        [Fact]
        public void TheMemberFormShakesAtAnEmptyFieldLogsInAndAlertsAtARefusedNameClearingItsCredentials()
        {
            using var play = new Play();
            play.Click("LoginView/GalberelLoginButton");
            var form = (RectTransform)Scene.Find("GalberelLoginView/Container").transform;

            play.Click("GalberelLoginView/LoginButton");
            // An empty form is not sent: the container moves off zero as it shakes, and no loading
            // view appears.
            play.Until(() => !form.anchoredPosition.Equals(Vector2.zero));
            Assert.Null(Scene.Find("LoadingView"));
            play.Type("GalberelLoginView/UsernameInputField", "ali");
            play.Type("GalberelLoginView/PasswordInputField", "secret");
            // After the password is typed, the login follows without another click.
            play.Until(() => play.Text("HomeView/NameText") == "ali");
            play.Click("HomeView/DisconnectButton");
            play.Click("LoginView/GalberelLoginButton");
            // The peer is already logged in as "ali", so the client's second login with that name
            // is refused.
            new Peer(play, "ali");
            play.Type("GalberelLoginView/UsernameInputField", "ali");
            play.Type("GalberelLoginView/PasswordInputField", "secret");

            play.Until(() => play.Text("AlertView/Text") == "Giriş yapılamadı.\nLütfen bilgilerinizi kontrol edip tekrar deneyiniz.");
            Assert.Null(Scene.Find("LoadingView"));
            // The refusal also removes the saved member credentials, so the next start does not
            // retry them.
            Assert.False(PlayerPrefs.HasKey("login_galberel"));
        }

        [Fact]
        public void TheNextStartLogsInWithTheSavedCredentialsAndTheCustomLoginWithItsOwn()
        {
            using var play = new Play();
            play.LogInAsGuest();

            // The restart logs in again with the guest credentials saved by the first login.
            play.Restart();
            play.Until(() => play.Text("HomeView/NameText") == "asd");

            play.Restart();
            // The custom login fields are set right after Restart and before the wait, and the
            // login that follows uses Id "dev" as the name.
            play.Bootstrap.UseCustomLogin = true;
            play.Bootstrap.CustomLoginInfo = new LoginInfoVO { Id = "dev" };
            play.Until(() => play.Text("HomeView/NameText") == "dev");
        }

        [Fact]
        public void ALostConnectionClosesEveryViewAndTheSplashAlertsWithoutInternetAndReconnects()
        {
            using var play = new Play();
            play.LogInAsGuest();

            // Lost while a salon card's join waits: the card's 15 s timer goes with it and alerts nothing later.
            DateTime tapped;
            // The click, the timestamp and Stop happen together under the zone lock, so the join
            // is still unanswered when the server stops.
            lock (play.Server.Zone)
            {
                play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
                tapped = DateTime.Now;
                play.Server.Stop();
            }
            play.Until(() => Scene.Find("SplashView") != null);
            Assert.Null(Scene.Find("HomeView"));
            Assert.Null(Scene.Find("FortuneWheelView"));
            play.Frames(0.5);
            // Reachability is set to none only after the splash appears, which brings up the
            // internet alert; it is restored before the server restarts on the same port.
            Application.internetReachability = NetworkReachability.NotReachable;
            play.Until(() => play.Text("AlertView(internet)/Text") == "Lütfen internet bağlantınızı kontrol ediniz.");
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            play.Server.Start(play.Port);

            // Reconnecting logs the guest in again without any input and removes the internet
            // alert.
            play.Until(() => play.Text("HomeView/NameText") == "asd" && Scene.Find("AlertView(internet)") == null);
            // The wait runs until 16 s after the tap, one second past the card's 15 s timer; if 9
            // s have passed, it waits 7 more.
            play.Frames(16 - (DateTime.Now - tapped).TotalSeconds);
            Assert.Null(Scene.Find("AlertView"));
        }

        [Fact]
        public void WhileLoggedInTheClientSendsTheKeepAliveEveryTenSeconds()
        {
            using var play = new Play();
            play.LogInAsGuest();
            var user = play.Server.Zone.GetUserByName("asd");

            // LastKeepAlive keeps its default until the first keep-alive arrives, and the 11 s
            // limit leaves one second over the ten-second period.
            play.Until(() => user.LastKeepAlive != default, 11);
        }

        [Fact]
        public void AnAlertShowsItsButtonsAndReportsTheOneTappedAndTheShadowFollowsTheViews()
        {
            using var play = new Play();
            play.LogInAsGuest();
            int tapped = -1;
            bool green = false;

            // The red button has no text, so it shows the default label; the green one has its own
            // text and callback.
            play.Get<ShowAlertSignal>().Dispatch(new AlertVO
            {
                Text = "Emin misiniz?",
                OnComplete = i => tapped = i,
                Buttons = new[]
                {
                    new AlertButtonVO { Color = AlertButtonVO.AlertButtonColor.Red },
                    new AlertButtonVO { Color = AlertButtonVO.AlertButtonColor.Green, Text = "EVET", OnClicked = () => green = true }
                }
            });
            play.Until(() => play.Text("AlertView/Text") == "Emin misiniz?");
            Assert.Equal("KAPAT", play.Text("AlertView/ButtonContainer/RedButtonPrefab(Clone)"));
            play.Click("AlertView/ButtonContainer/GreenButtonPrefab(Clone)");
            // OnComplete receives the tapped button's index, 1 for the green one, and the alert
            // closes; the button's own OnClicked runs as well.
            play.Until(() => tapped == 1 && Scene.Find("AlertView") == null);
            Assert.True(green);

            // The shadow is present on Home, disappears when the room view opens, and returns with
            // Home.
            Assert.NotNull(Scene.Find("Shadow"));
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            play.Until(() => Scene.Find("RoomView") != null && Scene.Find("Shadow") == null);
            play.Click("RoomView/BackButton");
            play.Until(() => Scene.Find("HomeView") != null && Scene.Find("Shadow") != null);
        }
    }
}
