// The game server stand-in's plain Pişti dealer (SERVER.md §5.2-5.4, PROTOCOL.md): $SG, $SS, $SHG, $TC, $GST, $GP, $GF.
// Rules chosen here:
// - a game is one shuffled 52-card deck: four cards to each seat and four to the table (the first three face down),
//   four more to each seat whenever the hands are empty; seat 1 plays first, then 2, 3, 4; the game ends when the deck
//   and the hands are empty (the target score "gs" is only shown by the client); the next deal or the result comes 2 s
//   after the last card, once the clients have shown it (the client queues a deal that comes with it before that card);
// - a card of the table's top rank, or a Jack, takes the pile; taking a lone card with one of its rank is a pişti;
//   the cards left on the table at the end go to the seat that took last;
// - points: a pişti 10 (a Jack on a lone Jack 20), each Jack and Ace 1, 2♣ 2, 10♦ 3, most cards 3 (none on a tie);
//   seats 1/3 and 2/4 score together; $GST answers the game's one hand: {"h": [{"1": seats 1/3, "2": seats 2/4}]};
// - the side with more points wins: each human of the losing side pays the stake (setting "point") and each human of
//   the winning side gets it (and one more "wonGames"); a tie names both sides and moves nothing; every human seated
//   at the end gets one more "playedGames";
// - a bot plays the first card of its hand a second after its turn comes; a pause ($GP) holds the bots for 30 s or
//   until the pausing player resumes (a human's card is still taken: the client plays it at once).
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        private const int PauseSeconds = 30, DealPause = 2;
        private static readonly Random Shuffler = new Random();
        // The next game's deck, top card first (a test's chosen order), else a shuffled one.
        public List<int> NextDeck;

        private static int Rank(int card) { return (card - 1) % 13 + 1; }

        private void Start(Table t)
        {
            t.Playing = true;
            t.Countdown = false;
            t.Ready.Clear();
            t.State = GsPlaying;
            t.PausedBy = null;
            t.Moves++;
            t.Score = new int[2];
            t.Taken = new int[2];
            t.Turn = 1;
            t.LastTaker = 0;
            t.FirstTaken = false;
            t.Deck = NextDeck ?? Enumerable.Range(1, 52).OrderBy(_ => Shuffler.Next()).ToList();
            NextDeck = null;
            t.Hands = new List<int>[t.Seats.Length];
            PushTable(t);
            Send(t.Room, "$SG", new SFSObject());
            Deal(t, true);
        }

        private static List<int> Take(Table t, int count)
        {
            var cards = t.Deck.GetRange(0, count);
            t.Deck.RemoveRange(0, count);
            return cards;
        }

        // rc is the deck before the deal: 52 on the first one.
        private void Deal(Table t, bool first)
        {
            var remaining = t.Deck.Count;
            if (first) t.Pile = Take(t, 4);
            for (var i = 0; i < t.Hands.Length; i++) t.Hands[i] = i == 0 ? new List<int>() : Take(t, 4);
            foreach (var user in t.Room.Users) SendState(t, user, "$SS", first, remaining);
            PlayBot(t);
        }

        // $SS or $SHG: own cards per recipient; a spectator gets the owner's seat's cards if the hand is open to
        // spectators (cb3), else face-down zeros.
        private void SendState(Table t, ZoneUser user, string cmd, bool first, int remaining)
        {
            var slot = SeatOf(t, user);
            var open = slot > 0 || Settings(t).GetSFSObject("boolArr").GetBool("cb3");
            var hand = t.Hands[slot > 0 ? slot : t.Owner];
            var state = new SFSObject();
            state.PutBool("ft", first);
            state.PutIntArray("sc", t.Score.ToArray());
            state.PutInt("rc", remaining);
            state.PutInt("lc", t.Deck.Count > 0 ? t.Deck[t.Deck.Count - 1] : 0);
            state.PutIntArray("oc", open ? hand.ToArray() : new int[hand.Count]);
            state.PutIntArray("dc", t.Pile.ToArray());
            state.PutBool("fct", t.FirstTaken);
            state.PutInt("ns", t.Turn);
            Send(user, cmd, state, t.Room);
        }

        [Command("$TC")]
        private void PlayCard(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(room);
            if (t != null && t.Playing && t.Seats[t.Turn] == user.Name && !t.Bots.Contains(t.Turn)) Play(t, parameters.GetInt("s"));
        }

        private void Play(Table t, int card)
        {
            var slot = t.Turn;
            if (!t.Hands[slot].Remove(card)) return;
            t.Moves++;
            var side = (slot - 1) % 2;
            var sweep = t.Pile.Count > 0 && (Rank(card) == Rank(t.Pile[t.Pile.Count - 1]) || Rank(card) == 11);
            var pisti = t.Pile.Count == 1 && Rank(card) == Rank(t.Pile[0]);
            t.Pile.Add(card);
            if (pisti) t.Score[side] += Rank(card) == 11 ? 20 : 10;
            if (sweep)
            {
                Collect(t, side);
                t.LastTaker = slot;
            }
            t.Turn = slot % (t.Seats.Length - 1) + 1;
            var over = t.Deck.Count == 0 && t.Hands.All(h => h.Count == 0);
            var lastWinner = over && t.Pile.Count > 0 ? t.LastTaker : 0;
            if (lastWinner > 0) Collect(t, (lastWinner - 1) % 2);
            if (over && t.Taken[0] != t.Taken[1]) t.Score[t.Taken[0] > t.Taken[1] ? 0 : 1] += 3;
            var played = new SFSObject();
            played.PutInt("sl", slot);
            played.PutInt("s", card);
            played.PutInt("ns", over ? -1 : t.Turn);
            played.PutInt("sc", t.Score[side]);
            played.PutBool("sw", sweep);
            played.PutBool("p", pisti);
            played.PutInt("lw", lastWinner);
            Send(t.Room, "$TC", played);
            if (over || t.Hands.All(h => h.Count == 0))
                Schedule(DealPause, () =>
                {
                    if (_tables.ContainsKey(t.Room) && t.Playing)
                        if (over) Finish(t);
                        else Deal(t, false);
                });
            else PlayBot(t);
        }

        private static void Collect(Table t, int side)
        {
            foreach (var card in t.Pile)
                t.Score[side] += Rank(card) == 1 || Rank(card) == 11 ? 1 : card == 2 ? 2 : card == 23 ? 3 : 0;
            t.Taken[side] += t.Pile.Count;
            t.Pile.Clear();
            t.FirstTaken = true;
        }

        private void Finish(Table t)
        {
            if (t.PausedBy != null) Resume(t);
            t.Playing = false;
            t.State = GsFinished;
            var winner = t.Score[0] == t.Score[1] ? -1 : t.Score[0] > t.Score[1] ? 0 : 1;
            var stake = Settings(t).GetInt("point");
            var names = new List<string>();
            for (var i = 1; i < t.Seats.Length; i++)
            {
                var user = t.Bots.Contains(i) ? null : GetUserByName(t.Seats[i]);
                var side = (i - 1) % 2;
                if (winner < 0 || side == winner) names.Add(user != null ? user.Variables.GetUtfString("screenName") : t.Seats[i]);
                if (user == null) continue;
                var vars = new SFSObject();
                vars.PutInt("point", user.Variables.GetInt("point") + (winner < 0 ? 0 : side == winner ? stake : -stake));
                vars.PutInt("playedGames", user.Variables.GetInt("playedGames") + 1);
                if (side == winner) vars.PutInt("wonGames", user.Variables.GetInt("wonGames") + 1);
                SetUserVariables(user, vars);
            }
            var finished = new SFSObject();
            finished.PutUtfString("userName", string.Join(" ve ", names));
            finished.PutInt("score", t.Score.Max());
            finished.PutBool("canak", false);
            Send(t.Room, "$GF", finished);
            PushTable(t);
            // The next countdown comes after the client has shown the result.
            Schedule(3, () =>
            {
                if (_tables.ContainsKey(t.Room)) CheckFull(t);
            });
        }

        private void PlayBot(Table t)
        {
            if (!t.Playing || !t.Bots.Contains(t.Turn) || t.PausedBy != null || t.Hands[t.Turn].Count == 0) return;
            var moves = t.Moves;
            Schedule(1, () =>
            {
                if (_tables.ContainsKey(t.Room) && t.Moves == moves && t.Playing && t.Bots.Contains(t.Turn) && t.PausedBy == null)
                    Play(t, t.Hands[t.Turn][0]);
            });
        }

        [Command("$GST")]
        private void Scoreboard(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(room);
            if (t == null) return;
            var hands = new SFSArray();
            if (t.Score != null)
            {
                var hand = new SFSObject();
                hand.PutInt("1", t.Score[0]);
                hand.PutInt("2", t.Score[1]);
                hands.AddSFSObject(hand);
            }
            var reply = new SFSObject();
            reply.PutSFSArray("h", hands);
            Send(user, "$GST", reply, room);
        }

        [Command("$GP")]
        private void Pause(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var t = TableIn(room);
            if (t == null || !t.Playing || SeatOf(t, user) < 1) return;
            if (!parameters.GetBool("isPause"))
            {
                if (t.PausedBy == user.Name) Resume(t);
                return;
            }
            if (t.PausedBy != null) return;
            t.PausedBy = user.Name;
            t.State = GsPaused;
            var pause = ++t.PauseNo;
            PushTable(t);
            Send(t.Room, "$GP", PauseMessage(true, user.Name, PauseSeconds));
            Schedule(PauseSeconds, () =>
            {
                if (_tables.ContainsKey(t.Room) && t.PauseNo == pause && t.PausedBy != null) Resume(t);
            });
        }

        private void Resume(Table t)
        {
            var name = t.PausedBy;
            t.PausedBy = null;
            t.State = GsPlaying;
            PushTable(t);
            Send(t.Room, "$GP", PauseMessage(false, name, 0));
            PlayBot(t);
        }

        private static SFSObject PauseMessage(bool isPause, string userName, int seconds)
        {
            var message = new SFSObject();
            message.PutBool("isPause", isPause);
            message.PutUtfString("userName", userName);
            message.PutInt("t", seconds);
            return message;
        }
    }
}
