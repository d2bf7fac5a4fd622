/*
 * Plays sessions against the server to check the fortune wheel, the rewarded video, store
 * purchases, saved settings, VIP nick colours, the help pages and the salon radio. Home logs in as
 * a guest and closes the wheel unless it is asked to keep it. Points reads the home points label,
 * Find gets a component at a scene path, and Saved reads the settings that the server holds for
 * "asd". Tests click scene paths and poll with Play.Until, so those paths and the texts shown are
 * what each test depends on.
 */
using Assets.Core.AdService.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.FortuneWheelViews;
using Assets.UIExtensions;
using Crosstales.Radio;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 46, 47, 48, 50, 51, 52 and 62: the wheel, the rewarded video, the store, settings, colours, help and radio.
    public class EconomyJobsTests
    {
        /// <summary>
        /// The alert text shown when a non-VIP taps a VIP-only control; the settings test and the
        /// colour test both wait for it.
        /// </summary>
        const string VipAlert = "Bu özelliği kullanabilmek için VIP üyelik satın almalısınız.";

        // Logs in; the wheel, which a new user may spin, opens on Home and is closed unless kept.
        static Play Home(bool keepWheel = false)
        {
            var play = new Play();
            play.LogInAsGuest();
            // The wheel opens by itself after a new user logs in, so Home waits for it before
            // deciding whether to close it.
            play.Until(() => Scene.Find("FortuneWheelView") != null);
            if (!keepWheel)
            {
                play.Click("FortuneWheelView/CloseButton");
                play.Until(() => Scene.Find("FortuneWheelView") == null);
            }
            return play;
        }

        /// <summary>
        /// Parses the label directly, so a label that is not a plain integer throws instead of
        /// returning a value.
        /// </summary>
        static int Points(Play play) => int.Parse(play.Text("HomeView/PointsText"));

        static T Find<T>(string path) => Scene.Find(path).GetComponent<T>();

        // The user's settings as the server keeps them.
        static Sfs2X.Entities.Data.ISFSObject Saved(Play play)
        {
            // The zone is read under its lock, the same lock the tests take around other zone
            // access.
            lock (play.Server.Zone) return play.Server.Zone.UserRecords["asd"].GetSFSObject("settings");
        }

        // Spins, checks the total shown and collects it into the points.
        static void Spin(Play play)
        {
            // The points are captured before the spin so that the last wait checks the exact
            // increase.
            int before = Points(play);
            // The wheel turns once its roll has come.
            play.Until(() => Find<FortuneWheelWheelView>("FortuneWheelView/Wheel").Index > -1);
            play.Click("FortuneWheelView/Wheel");
            // Frames takes seconds, as the elapsed-seconds use in the login tests shows, so 6.5 s
            // pass for the wheel to stop before the totals are read.
            play.Frames(6.5);
            int total = int.Parse(play.Text("FortuneWheelView/TotalBonusText"));
            // The total is a fixed 1000 plus the wheel's bonus; a wheel bonus of 500 must show
            // 1500 and raise the points by 1500.
            Assert.Equal(1000 + int.Parse(play.Text("FortuneWheelView/WheelBonusText")), total);
            play.Click("FortuneWheelView/CollectButton");
            play.Until(() => Points(play) == before + total);
        }

        [Fact]
        public void TheWheelPaysItsPrizeGivesOneExtraSpinAfterAnAdAndThenCountsDownEightHours()
        {
            using var play = Home(keepWheel: true);

            Spin(play);
            // After the first collect, the wheel offers one extra roll, and its Yes button leads
            // to the second spin.
            play.Until(() => Scene.Find("FortuneWheelView/ExtraRollContainer") != null);
            play.Click("FortuneWheelView/ExtraRollContainer/YesButton");
            Spin(play);

            play.Until(() => Scene.Find("FortuneWheelView") == null);
            // The pattern only accepts 07:50:00 to 07:59:59, a countdown from eight hours read
            // within its first ten minutes.
            Assert.Matches(@"^07:5\d:\d\d$", play.Text("HomeView/FortuneWheelButton/TimerText"));
            Assert.False(Find<Button>("HomeView/FortuneWheelButton").interactable);
        }

        [Fact]
        public void TheVideoButtonFollowsTheAdStatusAndAWatchedVideoPaysTheReward()
        {
            using var play = Home();
            // The button is first turned off through the signal, then turned on again before it is
            // clicked.
            play.Get<AdStatusChangedSignal>().Dispatch("rewardedVideo", false);
            Assert.False(Find<Button>("HomeView/RewardedVideoButton").interactable);
            play.Get<AdStatusChangedSignal>().Dispatch("rewardedVideo", true);

            play.Click("HomeView/RewardedVideoButton");
            play.Until(() => play.Text("RewardedVideoView/RewardText") == "1000");
            play.Click("RewardedVideoView/WatchButton");

            // The guest closed the wheel without spinning, so 101000 is the 1000 reward shown on
            // top of a balance of 100000.
            play.Until(() => Points(play) == 101000);
            // The video view stays open after the reward is paid.
            Assert.NotNull(Scene.Find("RewardedVideoView"));
        }

        [Fact]
        public void AnUnpaidPurchaseFailsAndAPaidOneIsRefusedByReceiptValidation()
        {
            using var play = Home();
            play.Click("HomeView/BuyButton");

            // Without the paid flag the store fails the chip purchase, and the test waits for the
            // failure alert.
            play.Click("PurchaseView/ChipContainer/ChipItemPrefab(Clone)/BuyButton");
            play.Until(() => play.Text("AlertView/Text") == "Satın alma başarısız. Tekrar deneyebilirsiniz.");
            play.Click("AlertView/ButtonContainer/RedButtonPrefab(Clone)");
            play.Until(() => Scene.Find("AlertView") == null);

            // The flag is static, so it is cleared in finally; a throwing Click would otherwise
            // leave later tests paying.
            StandardPurchasingModule.PaidForTests = true;
            try
            {
                play.Click("PurchaseView/VIPContainer/VIPItemPrefab(Clone)/BuyButton");
            }
            finally
            {
                StandardPurchasingModule.PaidForTests = false;
            }
            // Even when paid, receipt validation refuses the VIP item, and the server record must
            // still not be VIP.
            play.Until(() => play.Text("AlertView/Text") == "Satın alma sırasında bir problem oluştu. Lütfen tekrar deneyiniz.");
            lock (play.Server.Zone) Assert.False(play.Server.Zone.UserRecords["asd"].GetBool("isVIP"));
        }

        [Fact]
        public void AReceiptStoredWhileOfflineIsSentAfterTheNextLogin()
        {
            using var play = new Play();
            // A receipt left in PlayerPrefs under BoughtItem before login is sent after login, and
            // the key disappearing shows that it was handled.
            PlayerPrefs.SetString("BoughtItem", "{\"StoreId\":\"p1\",\"TransactionId\":\"t1\",\"Receipt\":\"r\"}");

            play.LogInAsGuest();

            play.Until(() => !PlayerPrefs.HasKey("BoughtItem"));
        }

        [Fact]
        public void SettingsAreSavedOnBackAndReadAfterTheNextLoginAndHidingIsForVipOnly()
        {
            using var play = Home();
            play.Click("HomeView/SettingsButton");
            // Hiding from lists is VIP-only, so the switch brings up the VIP alert instead of
            // changing.
            play.Click("SettingsView/HideFromListsSwitcher");
            play.Until(() => play.Text("AlertView/Text") == VipAlert);
            play.Click("AlertView/ButtonContainer/RedButtonPrefab(Clone)");
            play.Click("SettingsView/InvitesSwitcher");
            play.Click("SettingsView/BackButton");
            // Settings reach the server only on Back, where turning invites off is saved as
            // invitation 0.
            play.Until(() => Saved(play).GetInt("invitation") == 0);

            // Disconnecting and logging in again makes the switches show what the server returns,
            // not local state.
            play.Click("HomeView/DisconnectButton");
            play.LogInAsGuest();
            play.Click("HomeView/SettingsButton");

            play.Until(() => !Find<UISwitcher>("SettingsView/InvitesSwitcher").Checked);
            // Private chat was never touched and stays on, and the refused hide switch stays off.
            Assert.True(Find<UISwitcher>("SettingsView/PrivateChatSwitcher").Checked);
            Assert.False(Find<UISwitcher>("SettingsView/HideFromListsSwitcher").Checked);
        }

        [Fact]
        public void ANonVipGetsTheBuyAlertForColoursAndAVipsNickColourIsSaved()
        {
            using var play = Home();
            play.Click("HomeView/SettingsButton");
            play.Click("SettingsView/ColorsButton");
            play.Until(() => play.Text("AlertView/Text") == VipAlert);
            // The green button of the VIP alert leads to the store.
            play.Click("AlertView/ButtonContainer/GreenButtonPrefab(Clone)");
            play.Until(() => Scene.Find("PurchaseView") != null);
            play.Click("PurchaseView/BackButton");

            // VIP is granted on the server, and the colour picker is used only after the client's
            // own user sees it.
            play.Server.Zone.GrantVip("asd", 7);
            play.Until(() => play.Get<ISmartFoxService>().Me.IsVIP());
            play.Click("SettingsView/ColorsButton");
            // The fourth colour of the scene's palette, blue.
            play.Click("SettingsView/ColorPickerContainer/NickColorButtons[3]");
            play.Click("SettingsView/BackButton");
            play.Until(() => Saved(play).GetUtfString("nickColor") == "#0000FF");

            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            play.Click("RoomView/ChatActivateButton");
            play.Click("RoomView/ChatActivateButton");
            play.Type("RoomView/ChatInput", "renkli");
            // The chat line shows the saved colour with FF alpha appended to the name, while the
            // message keeps black.
            play.Until(() => play.Text("RoomView/ChatScroller/content/ChatItemPrefab(Clone)") == "<color=#0000FFFF>asd</color>: <color=#000000FF>renkli</color>");
        }

        [Fact]
        public void HelpShowsOnePagePerPageMarkAndBackClosesIt()
        {
            using var play = Home();
            play.Click("HomeView/HelpButton");

            play.Until(() => play.Text("HowToView/TitleText") == "Pişti");
            Assert.StartsWith("Pişti 52 kartlık", play.Text("HowToView/Scroller/content/PrefabTextItem(Clone)"));
            // Five dots, one per page mark in the help text.
            Assert.Equal(5, Scene.Find("HowToView/DotsContainer").transform.childCount);
            play.Click("HowToView/BackButton");
            play.Until(() => Scene.Find("HowToView") == null);
        }

        [Fact]
        public void TheRadioPlaysInTheSalonStopsOnTheSwitchTakesTheSliderAsVolumeAndStopsOnLeaving()
        {
            using var play = Home();
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)");
            play.Until(() => Scene.Find("RadioView/Player") != null);
            var radio = Find<RadioPlayer>("RadioView/Player");
            // Entering the salon creates the radio view, and playback starts on its own.
            play.Until(() => radio.isPlaying);

            play.Click("RadioView/Switcher");
            Assert.False(radio.isPlaying);
            play.Click("RadioView/Switcher");
            Find<Slider>("RadioView/Slider").value = 0.4f;
            // Setting the slider value alone changes the AudioSource volume, with no click
            // involved.
            Assert.Equal(0.4f, radio.GetComponent<AudioSource>().volume);

            play.Click("RoomView/BackButton");
            play.Until(() => Scene.Find("RadioView") == null);
            // Leaving the room removes the radio view, and the player it held must have stopped.
            Assert.False(radio.isPlaying);
        }
    }
}
