using System.Linq;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Player;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pisti.Tests
{
    // Jobs 11, 18-21, 23-26, 30 and 31: a guest's two-seat table in Çaylakzade against a bot.
    public class PistiJobsTests
    {
        const string Hand = "Pisti/IngameView/BottomCardContainer";

        // Card values (SERVER.md §5.4): (suit - 1) * 13 + rank; Clubs 1, Diamonds 2, Spades 3, Hearts 4.
        static int Card(int suit, int rank) => (suit - 1) * 13 + rank;

        // A guest opens a table from the salon card's "Masa Aç" at a bet of 200 and the toggles clicked.
        static Play Table(params string[] toggles)
        {
            var play = new Play();
            play.LogInAsGuest();
            play.Click("FortuneWheelView/CloseButton");
            play.Click("HomeView/LobbyContainer/Caylakzade(Clone)/CreateGameButton");
            play.Type("Pisti/CreateGameView/BetInputField", "200");
            foreach (string toggle in toggles) play.Click("Pisti/CreateGameView/" + toggle);
            play.Click("Pisti/CreateGameView/AcceptButton");
            play.Until(() => play.Text("IngameView/PlayerBottom/UsernameText") == "asd");
            return play;
        }

        // The owner fills the empty seat with a bot; the countdown comes.
        static void Bot(Play play)
        {
            play.Click("PlayWithBotsView/StartButton");
            play.Until(() => play.Text("IngameView/PlayerTop/UsernameText") == "Bot2_R");
            play.Until(() => play.Text("GameStartingView/TitleText") == "Oyun Başlıyor");
        }

        static string[] Cards(string path) => Scene.Find(path).transform.Cast<Transform>().Select(t => t.name).ToArray();

        static bool MyTurn(Play play) => play.Get<IIngameModel>().ActiveSlot == play.Get<IIngameModel>().Slot && Scene.Find(Hand).transform.childCount > 0;

        // On the user's turn: a tap raises the card, a second one plays it.
        static void Throw(Play play, string card)
        {
            play.Until(() => MyTurn(play));
            play.Click(Hand + "/" + card + "/Button");
            play.Click(Hand + "/" + card + "/Button");
            play.Until(() => Scene.Find(Hand + "/" + card) == null);
        }

        [Fact]
        public void ATableOpenedFromTheSalonCardSeatsItsOwnerAndShowsTheChosenSettings()
        {
            using var play = Table("TimeToggleGroup/15", "ScoreToggleGroup/151");

            Assert.Equal("200", play.Text("IngameView/BetText"));
            Assert.NotNull(Scene.Find("PlayWithBotsView"));
            play.Click("IngameView/GameSettingsButton");
            play.Until(() => play.Text("Pisti/GameSettingsView/BetText") == "200");
            Assert.Equal("Tekli", play.Text("Pisti/GameSettingsView/TypeText"));
            Assert.Equal("15", play.Text("Pisti/GameSettingsView/TimeText"));
            Assert.Equal("151", play.Text("Pisti/GameSettingsView/ScoreText"));

            // Left at once, the table's view leaves nothing running behind it.
            play.Click("IngameView/QuitButton");
            play.Until(() => Scene.Find("Pisti/IngameView") == null);
            play.Frames(1.5);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void WithABotTheCountdownStartsTheGameTheDealFillsHandTableAndDeckAndABreakComesAndGoes()
        {
            using var play = Table();
            var peer = new Peer(play, "ali");
            peer.Join("caylakzade", play);
            Bot(play);
            // Someone leaving the salon leaves the table's countdown alone.
            peer.Client.Send(new LeaveRoomRequest(peer.Client.GetRoomByName("caylakzade")));
            play.Until(() => play.Get<ISmartFoxService>().Client.GetRoomByName("caylakzade").UserCount == 1);
            play.Frames(0.2);
            play.Click("GameStartingView/StartNowButton");

            play.Until(() => MyTurn(play) && Cards(Hand).Length == 4);
            Assert.Null(Scene.Find("GameStartingView"));
            Assert.Null(Scene.Find("Pisti/WaitingView"));
            var table = Scene.Find("Pisti/IngameView/CenterCardContainer").transform.Cast<Transform>().ToArray();
            Assert.Equal(new[] { true, true, true, false }, table.Select(t => Scene.Find("Pisti/IngameView/CenterCardContainer/" + t.name + "/BackImage") != null));
            // The deck left: the face-up bottom card and 39 backs.
            Assert.Equal(40, Cards("Pisti/IngameView/Dealer").Length);

            play.Click("IngameView/BreakButton");
            play.Click("AlertView/ButtonContainer/GreenButtonPrefab(Clone)");
            play.Until(() => play.Text("BreakView/DetailsText") == "asd\nMola Hakkını Kullanıyor...");
            play.Click("BreakView/AbortButton");
            play.Until(() => Scene.Find("BreakView") == null);
            Assert.False(Scene.Find("IngameView/BreakButton").GetComponent<Button>().interactable);
            // The game goes on: the bot answers the next card.
            Throw(play, Cards(Hand)[0]);
            play.Until(() => MyTurn(play) && Cards(Hand).Length == 3);
        }

        [Fact]
        public void AGameOfClickedCardsCapturesShowsTheHiddenCardsAPistiAndTheScoresEndsWithTheResultAndTheTableIsLeft()
        {
            using var play = Table();
            // Table: 3♣ 6♠ 9♥ face down, K♦ up; the user: J♦ 5♥ J♠ J♥; the bot: 5♣ 8♦ J♣ 10♥; then the rest in order.
            int[] top = { Card(1, 3), Card(3, 6), Card(4, 9), Card(2, 13), Card(2, 11), Card(4, 5), Card(3, 11), Card(4, 11), Card(1, 5), Card(2, 8), Card(1, 11), Card(4, 10) };
            lock (play.Server.Zone) play.Server.Zone.NextDeck = top.Concat(Enumerable.Range(1, 52).Except(top)).ToList();
            Bot(play);
            play.Click("GameStartingView/StartNowButton");

            // The jack takes the table: the user's side sees the three face-down cards.
            Throw(play, "Diamonds_11");
            play.Until(() => play.Text("Pisti/HiddenCardsView/InfoText") == "Yerdeki kartlar");
            Assert.Equal(new[] { "CardClubs[2]", "CardSpades[5]", "CardHearts[8]" },
                new[] { 1, 2, 3 }.Select(i => Scene.Find("Pisti/HiddenCardsView/Card" + i).GetComponent<Image>().sprite.name));
            play.Click("Pisti/HiddenCardsView/CloseButton");
            play.Until(() => Cards("Pisti/IngameView/BottomCardStack").Length == 6);
            play.Until(() => play.Text("IngameView/PlayerBottom/HandCountPrefab(Clone)/Text") == "1");

            // The bot's lone 5♣ taken by the 5♥: a pişti, 10 more points, the card kept face up.
            Throw(play, "Hearts_5");
            play.Until(() => play.Text("IngameView/PlayerBottom/HandCountPrefab(Clone)/Text") == "11");
            play.Until(() => Scene.Find("Pisti/IngameView/BottomCardStack/PistiContainer/Clubs_5/CardImage") != null);

            // The scoreboard (its "Skor" button is kept off at the Pişti table) shows the sides' points and the two seats.
            Assert.False(Scene.Find("IngameView/ScoreboardButton").GetComponent<Button>().interactable);
            play.Get<ScoreboardPrepareSignal>().Dispatch();
            play.Until(() => play.Text("ScoreboardView/TotalScoreTeam1") == "11");
            Assert.Equal("0", play.Text("ScoreboardView/TotalScoreTeam2"));
            Assert.NotNull(Scene.Find("ScoreboardView/UserContainer[1]"));
            Assert.Null(Scene.Find("ScoreboardView/UserContainer[2]"));
            play.Click("ScoreboardView/CloseButton");

            // The J♠ takes the bot's lone 8♦, no pişti: its 1 point; the J♥ on the bot's lone J♣ is a pişti of 20 and 2 Jacks.
            Throw(play, "Spades_11");
            play.Until(() => play.Text("IngameView/PlayerBottom/HandCountPrefab(Clone)/Text") == "12");
            Throw(play, "Hearts_11");
            play.Until(() => play.Text("IngameView/PlayerBottom/HandCountPrefab(Clone)/Text") == "34");

            while (Scene.Find("GameFinishedView") == null)
            {
                play.Until(() => MyTurn(play) || Scene.Find("GameFinishedView") != null, 20);
                if (MyTurn(play)) Throw(play, Cards(Hand)[0]);
            }
            play.Until(() => !string.IsNullOrEmpty(play.Text("GameFinishedView/Container/GameFinishedDetailsView/Text")));
            Assert.Equal("asd oyunu 46 sayı ile bitirip 400 chip kazanmıştır.", play.Text("GameFinishedView/Container/GameFinishedDetailsView/Text"));

            play.Click("IngameView/QuitButton");
            play.Until(() => play.Text("HomeView/PointsText") == "100200");
            Assert.Null(Scene.Find("IngameView"));
            Assert.Empty(Cards("Pisti"));
            // The left table's view no longer hears the scoreboard's answer.
            play.Get<ScoreboardFailedSignal>().Dispatch();
        }
    }
}
