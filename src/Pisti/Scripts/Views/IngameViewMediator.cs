/*
 * Drives the Pisti card table on screen: it listens for game and SmartFox signals, turns each into
 * animated card moves, and sends the local player's chosen card to the server as an extension
 * request. Deals, plays and sweeps are serialized through one action queue. AddToQueue stores an
 * action, RunQueue picks the next one when none is running, and Update invokes it on the following
 * frame. That action must then call QueueItemDone, often from a delayed tween callback, before the
 * next can start. Card views move with DOTween between the dealer pile, the seat containers, the
 * center container and the score stacks, and stored hands are tracked by card value in _cards.
 * OnRegister builds the container maps every handler relies on, and OnRemove undoes its
 * subscriptions and destroys the score badges it created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.AudioService.Signals;
using Assets.CardGameUtils;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.IngameService.Models.VOs;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Pisti.Scripts.Models.Interfaces;
using Assets.Pisti.Scripts.Models.VOs;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using DG.Tweening;
using JetBrains.Annotations;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Pisti.Scripts.Views
{
    /// <summary>
    /// StrangeIoC mediator for the Pisti IngameView; the properties below are injected before
    /// OnRegister is called, and OnRemove is its counterpart when the view goes away.
    /// </summary>
    [UsedImplicitly]
    internal class IngameViewMediator : Mediator
    {
        /// <summary>
        /// Property injection fills these before OnRegister runs, so none of them may be read from
        /// a constructor or field initializer.
        /// </summary>
        [Inject]
        public IngameView View { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public IIngameModel IngameModel { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IPistiModel PistiModel { get; set; }

        /// <summary>
        /// Signals given listeners in OnRegister are handled here; PlayAudio,
        /// DestroyAlertViewWithId and IngameCleanAutoPlayCount are only dispatched, and
        /// GameFinished is both handled and dispatched.
        /// </summary>
        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }
        [Inject]
        public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }
        [Inject]
        public DestroyGameSignal DestroyGame { get; set; }
        [Inject]
        public GameStartingSignal GameStarting { get; set; }
        [Inject]
        public GameStartedSignal GameStarted { get; set; }
        [Inject]
        public PauseGameSignal PauseGame { get; set; }
        [Inject]
        public GameFinishedSignal GameFinished { get; set; }
        [Inject]
        public GameFinishedReadySignal GameFinishedReady { get; set; }
        [Inject]
        public PistiCardPlayedSignal PistiCardPlayed { get; set; }
        [Inject]
        public PistiSetFirstCardsSignal PistiSetFirstCards { get; set; }
        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }
        [Inject]
        public SmartFoxRoomVariablesUpdateSignal SmartFoxRoomVariablesUpdate { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }
        [Inject]
        public ScoreboardReadySignal ScoreboardReady { get; set; }
        [Inject]
        public ScoreboardFailedSignal ScoreboardFailed { get; set; }
        [Inject]
        public IngameAutoPlaySignal IngameAutoPlay { get; set; }
        [Inject]
        public IngameCleanAutoPlayCountSignal IngameCleanAutoPlayCount { get; set; }
        [Inject]
        public ViewResizedForWebGLSignal ViewResizedForWebGL { get; set; }

        /// <summary>
        /// Landing offsets inside the center container for a card played from each seat; each lies
        /// 30 units toward that seat's side, and Top and Left get a 5-unit sideways nudge.
        /// </summary>
        private static readonly Dictionary<IngamePlayerPosition, Vector2> CenterCardPositions = new Dictionary<IngamePlayerPosition, Vector2>()
        {
            {IngamePlayerPosition.Bottom, new Vector2(0.0f, -30.0f)},
            {IngamePlayerPosition.Top, new Vector2(5.0f, 30.0f)},
            {IngamePlayerPosition.Left, new Vector2(-30.0f, 5.0f)},
            {IngamePlayerPosition.Right, new Vector2(30.0f, 0.0f)}
        };

        /// <summary>
        /// Half-width in degrees of the random tilt: PlayCard uses -40..40 for other seats and
        /// 20..40 for the bottom seat, and OpenDeskCards uses -40..40 for scattered table cards.
        /// </summary>
        private static readonly float CenterCardRotationRandomize = 40.0f;

        /// <summary>
        /// Base z-rotation per seat. PlayCard adds 180 plus the random tilt on top of it, and
        /// SweepCards turns swept cards to the negated value of the collecting seat.
        /// </summary>
        private static readonly Dictionary<IngamePlayerPosition, float> CenterCardRotations = new Dictionary<IngamePlayerPosition, float>()
        {
            {IngamePlayerPosition.Bottom, 0.0f},
            {IngamePlayerPosition.Top, 180.0f},
            {IngamePlayerPosition.Left, -90f},
            {IngamePlayerPosition.Right, 90f}
        };

        /// <summary>
        /// Seat to hand container; None maps to the center table container, which also receives
        /// every played card.
        /// </summary>
        private Dictionary<IngamePlayerPosition, RectTransform> _containers;
        /// <summary>
        /// Reverse of _containers, used by the pointer and click handlers to learn a card's seat
        /// from its parent; any other parent, such as the dealer pile or a score stack, is read as
        /// None.
        /// </summary>
        private Dictionary<RectTransform, IngamePlayerPosition> _positionsByContainer;
        /// <summary>
        /// Stored hands: seat to (card value to view). Because keys are card values a hand holds
        /// each value once; only PlaceCards with store set adds entries, while PlayCard, ClearCards
        /// and Reset remove them.
        /// </summary>
        private Dictionary<IngamePlayerPosition, Dictionary<int, CardView>> _cards = new Dictionary<IngamePlayerPosition, Dictionary<int, CardView>>();
        private List<Card> _currentTurnCards = new List<Card>(); // Card vos of current throw iteration

        private bool _test = false;

        private bool _cardsDealt;

        private CardView _clickedCard; // item the user currently selected
        private CardView _movingCard; // item the user is currently pressing
        private Vector2 _movingCardDiff = Vector2.zero; // pointer position differentation between card

        private bool _scoreboardRequested;
        private bool _scoreboardReceived;

        /// <summary>
        /// Set when the mediator registers while PistiModel already holds game details;
        /// RunSetFirstCards then lays the table out at once instead of animating a deal, and clears
        /// the flag.
        /// </summary>
        private bool _isHalfGame;

        /// <summary>
        /// Repeating call started in OnRegister, kept so OnRemove can kill it.
        /// </summary>
        private Tween _disableScoreboardTween;

        /// <summary>
        /// Pending animation steps. Each action must end by calling QueueItemDone, directly or from
        /// a delayed callback, or no later action will run.
        /// </summary>
        private Queue<Action> _queue = new Queue<Action>();
        /// <summary>
        /// True from the moment an action is taken from the queue until its QueueItemDone; while
        /// set, RunQueue takes nothing new.
        /// </summary>
        private bool _queueRunning;
        /// <summary>
        /// The dequeued action waiting for the next Update to invoke it; Update sets it back to
        /// null as soon as it starts the action.
        /// </summary>
        private Action _activeQueueAction;

        /// <summary>
        /// Score badges created in OnRegister, one for each of the four hand seats and none for the
        /// table; OnRemove destroys them explicitly.
        /// </summary>
        private Dictionary<IngamePlayerPosition, HandCountView> _handCountIndicators = new Dictionary<IngamePlayerPosition, HandCountView>();

        /// <summary>
        /// Reset runs before the signal subscriptions and before stored game details are replayed,
        /// so a replay always starts from an empty table.
        /// </summary>
        public override void OnRegister()
        {
            _containers = new Dictionary<IngamePlayerPosition, RectTransform>()
            {
                {IngamePlayerPosition.Bottom, View.BottomCardContainer},
                {IngamePlayerPosition.Right, View.RightCardContainer},
                {IngamePlayerPosition.Top, View.TopCardContainer},
                {IngamePlayerPosition.Left, View.LeftCardContainer},
                {IngamePlayerPosition.None, View.CenterCardContainer}
            };
            _positionsByContainer = new Dictionary<RectTransform, IngamePlayerPosition>()
            {
                {View.BottomCardContainer, IngamePlayerPosition.Bottom},
                {View.RightCardContainer, IngamePlayerPosition.Right},
                {View.TopCardContainer, IngamePlayerPosition.Top},
                {View.LeftCardContainer, IngamePlayerPosition.Left},
                {View.CenterCardContainer, IngamePlayerPosition.None}
            };

            // SetHandCount checks this map before touching a badge, so seats missing from it, such
            // as None, are simply skipped.
            _handCountIndicators = new Dictionary<IngamePlayerPosition, HandCountView>()
            {
                {IngamePlayerPosition.Bottom, Object.Instantiate(View.HandCountPrefab).GetComponent<HandCountView>()},
                {IngamePlayerPosition.Right, Object.Instantiate(View.HandCountPrefab).GetComponent<HandCountView>()},
                {IngamePlayerPosition.Top, Object.Instantiate(View.HandCountPrefab).GetComponent<HandCountView>()},
                {IngamePlayerPosition.Left, Object.Instantiate(View.HandCountPrefab).GetComponent<HandCountView>()}
            };

            foreach (var kvp in this._handCountIndicators)
            {
                kvp.Value.gameObject.SetActive(false);
                // SetParent with worldPositionStays false keeps the prefab's local layout relative
                // to the player indicator, and SetAsFirstSibling makes the badge render behind the
                // indicator's other children.
                kvp.Value.GetComponent<RectTransform>().SetParent(IngameModel.GetPlayerIndicator(kvp.Key), false);
                // The top seat's badge gets its own offset and, below, bottom-aligned text; all
                // other seats share the same offset.
                kvp.Value.GetComponent<RectTransform>().anchoredPosition = kvp.Key == IngamePlayerPosition.Top ? new Vector2(98, -60) : new Vector2(60, 64);
                kvp.Value.GetComponent<RectTransform>().SetAsFirstSibling();
                kvp.Value.Text.text = "0";
                // Badges start hidden, red and showing 0; SetHandCount shows them once it receives
                // a score of 0 or more.
                kvp.Value.Background.color = HandCountView.Red;

                // top is different
                if (kvp.Key == IngamePlayerPosition.Top)
                {
                    kvp.Value.Text.alignment = TextAlignmentOptions.Bottom;
                }
            }

            // Starts the pisti animator in Base.Idle; PlayPistiAnimation later switches it to
            // Base.Pisti.
            View.PistiAnimator.Play(Animator.StringToHash("Base.Idle"));

            Reset();

            this.ScoreboardReady.AddListener(this.DisableScoreboard);
            this.ScoreboardFailed.AddListener(this.DisableScoreboard);

            this.DestroyGame.AddListener(this.OnDestroyGame);
            this.GameStarting.AddListener(this.OnGameStarting);
            this.GameStarted.AddListener(this.OnGameStarted);
            this.PauseGame.AddListener(this.OnPauseGame);
            this.GameFinishedReady.AddListener(this.OnGameFinishedReady);
            this.GameFinished.AddListener(this.OnGameFinished);
            this.IngameAutoPlay.AddListener(this.OnIngameAutoPlay);
            this.SmartFoxUserExitRoom.AddListener(this.OnSmartFoxUserExitRoom);
            this.SmartFoxRoomVariablesUpdate.AddListener(this.OnSmartFoxRoomVariablesUpdate);
            this.PistiCardPlayed.AddListener(this.OnPistiCardPlayed);
            this.PistiSetFirstCards.AddListener(this.OnPistiSetFirstCards);

            // is game view added
            this.IngameModel.IsGameViewAdded = true;

            // Details already present in PistiModel are replayed through the same queued path as a
            // server message, with _isHalfGame forcing the instant layout; RunSetFirstCards then
            // clears PistiModel.GameDetails.
            if (PistiModel.GameDetails != null)
            {
                _isHalfGame = true;
                this.OnPistiSetFirstCards(PistiModel.GameDetails);
            }

            // disable scoreboard just in case
            _disableScoreboardTween = DOVirtual.DelayedCall(1f, this.DisableScoreboard).SetLoops(10);
        }

        /// <summary>
        /// Sets a player's score indicator. In 4 player games the partner two seats away shows the
        /// same value. A negative value hides it; reaching the table's target score ("gs") turns
        /// it green.
        /// </summary>
        private void SetHandCount(IngamePlayerPosition position, int value)
        {
            // For four players the seat two slots away, found with CalculateSlot(2, ...) from this
            // seat's slot, is added, so both partners' badges show the same team score.
            List<IngamePlayerPosition> positions = new List<IngamePlayerPosition>()
            {
                position
            };

            if (RoomService.CurrentGame.MaxUsers == 4)
            {
                positions.Add(IngameModel.GetPosition(
                    IngameModel.CalculateSlot(2, IngameModel.GetSlot(position, -1), 4)
                ));
            }

            foreach (var responsiblePosition in positions)
            {
                if (!this._handCountIndicators.ContainsKey(responsiblePosition))
                {
                    continue;
                }

                this._handCountIndicators[responsiblePosition].Text.text = value.ToString();
                this._handCountIndicators[responsiblePosition].gameObject.SetActive(value >= 0);
                // The colour compares against the room's Score setting: with a target of 51, a
                // value of 51 turns the badge green and 50 leaves it red.
                this._handCountIndicators[responsiblePosition].Background.color = value >= GameRoomHelper.Settings(RoomService.CurrentGame).Score ? HandCountView.Green : HandCountView.Red;
            }
        }

        /// <summary>
        /// Finds the shared game IngameView above the bottom player indicator, a different class
        /// from this mediator's Pisti IngameView, and greys out and locks its scoreboard button. It
        /// runs on every Reset, on scoreboard ready or failed, and ten times, once a second, from
        /// the repeating call set up in OnRegister.
        /// </summary>
        private void DisableScoreboard()
        {
            Assets.Game.Scripts.Views.IngameView gameView = IngameModel.GetPlayerIndicator(IngamePlayerPosition.Bottom)
                .GetComponentInParent<Assets.Game.Scripts.Views.IngameView>();

            if (gameView != null && gameView.gameObject != null)
            {
                gameView.ScoreboardButtonText.color = Color.gray;
                gameView.ScoreboardButton.interactable = false;
            }
        }

        /// <summary>
        /// Returns the table to an empty state: no active turn, no stored hands, empty score stacks
        /// and dealer pile, and all score badges hidden by the value -1. It runs directly when a
        /// game is starting and as a queued step when a finished game is ready.
        /// </summary>
        private void Reset()
        {
            SetActiveSlot(-1);

            _cardsDealt = false;

            ClearCards(IngamePlayerPosition.Bottom);
            ClearCards(IngamePlayerPosition.Right);
            ClearCards(IngamePlayerPosition.Top);
            ClearCards(IngamePlayerPosition.Left);
            ClearCards(IngamePlayerPosition.None);
            _cards.Clear();

            ClearCardStacks();

            ClearDealer();

            DisableScoreboard();

            SetHandCount(IngamePlayerPosition.Bottom, -1);
            SetHandCount(IngamePlayerPosition.Right, -1);
            SetHandCount(IngamePlayerPosition.Top, -1);
            SetHandCount(IngamePlayerPosition.Left, -1);
        }

        /// <summary>
        /// Destroys the Pisti view through the view manager; listener removal and badge cleanup
        /// happen in OnRemove.
        /// </summary>
        private void OnDestroyGame()
        {
            this.ViewManagerService.Destroy(View);
        }

        /// <summary>
        /// The table is cleared immediately rather than through the queue, and the waiting message
        /// is queued so it appears only after steps already waiting ahead of it.
        /// </summary>
        private void OnGameStarting()
        {
            this.Reset();

            this.AddToQueue(() =>
            {
                // The literal message is passed to the localization call as its key.
                this.ViewManagerService.Get<WaitingView>().Text.text = this.LocalizationService._("Oyunun başlaması bekleniyor...");

                this.QueueItemDone();
            });
        }

        private void OnGameStarted()
        {
        }

        private void OnPauseGame(bool status)
        {
        }

        /// <summary>
        /// Resets the table as a queued step so it waits for any running card or sweep animation,
        /// then forwards IngameModel.GameFinishedData through GameFinished.
        /// </summary>
        private void OnGameFinishedReady()
        {
            this.AddToQueue(() =>
            {
                this.Reset();

                // QueueItemDone only selects the next action, which runs on a later Update, so the
                // GameFinished dispatch below still happens before it.
                this.QueueItemDone();
                this.GameFinished.Dispatch(IngameModel.GameFinishedData);
            });
        }

        private void OnGameFinished(ISFSObject data)
        {
        }

        /// <summary>
        /// Plays a card for the local player. With no stored bottom hand it does nothing; otherwise
        /// it queues a click on the first card the hand dictionary yields, with autoPlay set so the
        /// select-then-confirm step is skipped.
        /// </summary>
        private void OnIngameAutoPlay()
        {
            if (!_cards.ContainsKey(IngamePlayerPosition.Bottom) || _cards[IngamePlayerPosition.Bottom].Count <= 0)
            {
                return;
            }

            this.AddToQueue(() =>
            {
                foreach (var kvp in _cards[IngamePlayerPosition.Bottom])
                {
                    this.OnCardClicked(kvp.Value, true);
                    break;
                }

                // Ends this wrapper step; the PlayCard step that OnCardClicked may have queued
                // runs after it, and if OnCardClicked rejected the play the queue simply moves on.
                this.QueueItemDone();
            });
        }

        /// <summary>
        /// When a seated player leaves the current game, occupied seats are counted as
        /// TakenSeatCount plus the entries of room variable "rl". For example, a 4-seat room with 2
        /// taken seats and 1 "rl" entry gives 3, which is below 4, so the waiting view is closed
        /// and no seat stays active, and OnCardClicked then rejects every local play.
        /// </summary>
        private void OnSmartFoxUserExitRoom(Room room, User user, BaseEvent e)
        {
            // not our room
            if (room != RoomService.CurrentGame)
            {
                return;
            }

            // not a player
            if (user.IsSpectator)
            {
                return;
            }

            int takenSeats = GameRoomHelper.TakenSeatCount(RoomService.CurrentGame);
            if (RoomService.CurrentGame.GetVariable("rl") != null)
            {
                takenSeats += ((RoomService.CurrentGame.GetVariable("rl").GetSFSArrayValue().Count));
            }

            // game is half filled
            if (takenSeats < RoomService.CurrentGame.MaxUsers)
            {
                ViewManagerService.Destroy<WaitingView>();
                SetActiveSlot(-1);
            }
        }

        /// <summary>
        /// Counterpart of the exit handler: when "rl" changes while no slot is active but a
        /// previous slot is known, and UserCount plus the "rl" entries reach MaxUsers, the previous
        /// slot becomes active again. For example, in a 2-seat room 1 user plus 1 entry gives 2 and
        /// resumes play.
        /// </summary>
        private void OnSmartFoxRoomVariablesUpdate(Room room, string[] keys, BaseEvent e)
        {
            // not our room
            if (room != RoomService.CurrentGame)
            {
                return;
            }

            // doesnt have rl variable
            if (Array.IndexOf(keys, "rl") == -1)
            {
                return;
            }

            // An ActiveSlot of -1 means play is paused; a PreviousSlot of -1 means there is no
            // turn to restore.
            if (IngameModel.ActiveSlot != -1 || IngameModel.PreviousSlot == -1)
            {
                return;
            }

            var takenSeats = RoomService.CurrentGame.UserCount + RoomService.CurrentGame.GetVariable("rl").GetSFSArrayValue().Count;
            if (takenSeats >= RoomService.CurrentGame.MaxUsers)
            {
                this.SetActiveSlot(IngameModel.PreviousSlot);
            }
        }

        /// <summary>
        /// Returns at once if the view is gone; otherwise it defers the layout to the queue so it
        /// starts only after earlier animations finish.
        /// </summary>
        private void OnPistiSetFirstCards(GameDetailsVO vo)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            this.AddToQueue(() =>
            {
                this.RunSetFirstCards(vo);
            });

        }

        /// <summary>
        /// Same guard and deferral as OnPistiSetFirstCards, so plays arriving during a deal or
        /// sweep wait their turn.
        /// </summary>
        private void OnPistiCardPlayed(CardPlayedVO vo)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            this.AddToQueue(() =>
            {
                this.RunCardPlayed(vo);
            });
        }

        /// <summary>
        /// Queue step for a deal or state snapshot. It refreshes every score badge, then either
        /// rebuilds the table instantly or animates a deal; in both cases it activates vo.NextSlot
        /// and calls QueueItemDone only after the layout delay.
        /// </summary>
        private void RunSetFirstCards(GameDetailsVO vo)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            // A first deal starts from an empty table, so hands, center and score stacks are
            // cleared before anything is placed.
            if (vo.FirstTime)
            {
                ClearCards(IngamePlayerPosition.Bottom);
                ClearCards(IngamePlayerPosition.Left);
                ClearCards(IngamePlayerPosition.Right);
                ClearCards(IngamePlayerPosition.Top);
                ClearCards(IngamePlayerPosition.None);

                ClearCardStacks();
            }

            // Fills the score indicators for every seat: seats 1 and 3 use score index 0, seats 2
            // and 4 index 1.
            for (int i = 1; i <= RoomService.CurrentGame.MaxUsers; i++)
            {
                int index = 0;
                if (RoomService.CurrentGame.MaxUsers == 4)
                {
                    index = i == 1 || i == 3 ? 0 : 1;
                }
                else
                {
                    index = i == 1 ? 0 : 1;
                }

                this.SetHandCount(IngameModel.GetPosition(i), vo.Scores[index]);
            }

            // A first deal that arrives with fewer than 52 cards remaining is also drawn
            // instantly, like details replayed from OnRegister; for example, RemainingCards 40 on
            // a first deal sets the flag.
            _isHalfGame |= (vo.FirstTime && vo.RemainingCards < 52);
            if (_isHalfGame)
            {
                // The flag is consumed here, so later snapshots animate again unless another first
                // deal arrives short of 52 cards.
                _isHalfGame = false;

                _cardsDealt = true;
                PistiModel.GameDetails = null;

                // destroy waiting view if such exist
                this.ViewManagerService.Destroy<WaitingView>();

                // place the dealer card on our left on the top
                if (vo.LastCard > 0)
                {
                    CardView cardView = CreateCard(vo.LastCard);
                    cardView.ShadowLeftImage.gameObject.SetActive(false);
                    cardView.ShadowRightImage.gameObject.SetActive(true);
                    cardView.GetComponent<RectTransform>().SetParent(View.Dealer, false);
                    cardView.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    cardView.GetComponent<RectTransform>().anchoredPosition = new Vector2(70, -30);
                }

                // Builds the rest of the deck face down, each card offset a quarter unit more to
                // look like a pile. The face-up last card counts toward RemainingCards: 20 with
                // LastCard set gives 19 backs plus the face card, and without it 20 backs.
                for (int i = 0; i < (vo.RemainingCards - 1 + (vo.LastCard > 0 ? 0 : 1)); i++)
                {
                    CardView cardView = CreateCard();
                    cardView.ShadowLeftImage.gameObject.SetActive(false);
                    cardView.ShadowRightImage.gameObject.SetActive(false);
                    cardView.GetComponent<RectTransform>().SetParent(View.Dealer, false);
                    cardView.GetComponent<RectTransform>().anchoredPosition = new Vector2(i / 4f, i / 4f);
                }

                // Only the local player's hand is built face up; OpenCards ignores the call if the
                // hand holds a 0 (hidden) value.
                OpenCards(IngameModel.GetPosition(IngameModel.SlotFixed), vo.OwnCards);
                if (vo.DeskCards != null)
                {
                    OpenDeskCards(vo.DeskCards, vo.FirstTime, vo.FirstCardsTaken);
                }

                // The short delay lets the placed cards begin their layout tweens before the turn
                // is activated and the queue moves on.
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    this.SetActiveSlot(vo.NextSlot);
                    this.QueueItemDone();
                });
            }
            else
            {
                // No seat is active while the deal runs, so the local player cannot play a card
                // mid-deal.
                this.SetActiveSlot(-1);

                // DealCards returns the whole deal duration, so NextSlot is activated and the
                // queue released only after the last tween ends.
                DOVirtual.DelayedCall(this.DealCards(vo.OwnCards, vo.LastCard, vo.DeskCards, vo.FirstTime, vo.FirstCardsTaken, vo.RemainingCards, vo.NextSlot), () =>
                {
                    this.SetActiveSlot(vo.NextSlot);
                    this.QueueItemDone();
                });
            }
        }

        /// <summary>
        /// Queue step for a card played by any seat, split into further queued steps. First comes
        /// the card animation, for other seats only, then an optional sweep, then a final step that
        /// updates the scorer's badge and activates NextSlot. It then releases its own turn with
        /// QueueItemDone, so those steps run in order after it.
        /// </summary>
        private void RunCardPlayed(CardPlayedVO vo)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            // get card to pole sweeping
            System.Action sweepAction = null;
            // A capture or pisti sweeps the center to the playing seat, with the pisti effect only
            // when IsPisti. When neither flag is set but LastWinner is above 0, the center goes to
            // that slot without the effect.
            if (vo.SweepCards || vo.IsPisti)
            {
                sweepAction = () =>
                {
                    SweepCards(vo.Slot, vo.IsPisti);
                };
            }
            else if (vo.LastWinner > 0)
            {
                sweepAction = () =>
                {
                    SweepCards(vo.LastWinner, false);
                };
            }

            // The local player's card already left the hand when it was clicked, so only the sweep
            // and the score and turn update are queued here.
            if (vo.Slot == IngameModel.Slot)
            {
                if (sweepAction != null)
                {
                    this.AddToQueue(sweepAction);
                }

                this.AddToQueue(() =>
                {
                    SetHandCount(IngameModel.GetPosition(vo.Slot), vo.Score);
                    this.SetActiveSlot(vo.NextSlot);
                    this.QueueItemDone();
                });
                this.QueueItemDone();
            }
            else
            {
                // The seat is resolved now from the message's slot and captured for the queued
                // PlayCard.
                IngamePlayerPosition position = this.IngameModel.GetPosition(vo.Slot);
                this.AddToQueue(() =>
                {
                    PlayCard(vo.Card, position);
                });

                if (sweepAction != null)
                {
                    this.AddToQueue(sweepAction);
                }

                this.AddToQueue(() =>
                {
                    SetHandCount(IngameModel.GetPosition(vo.Slot), vo.Score);
                    this.SetActiveSlot(vo.NextSlot);
                    this.QueueItemDone();
                });

                this.QueueItemDone();
            }
        }

        /// <summary>
        /// Converts the target's world position to a screen point and back into a local point of
        /// current, using a null camera as for a screen-space overlay canvas; DealCards uses it to
        /// aim dealer cards at a seat container.
        /// </summary>
        private Vector2 GetRelativePosition(RectTransform current, RectTransform target)
        {
            Vector2 relativePosition;
            var screenPoint = RectTransformUtility.WorldToScreenPoint(null, target.position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(current, screenPoint, null, out relativePosition);

            return relativePosition;
        }

        /// <summary>
        /// Destroys the stored card views of one seat and drops the seat from _cards; other
        /// children of the container, such as played cards in the center, stay. The selection is
        /// forgotten for Bottom and Top, the only seats whose cards react to presses, even when
        /// nothing is stored.
        /// </summary>
        private void ClearCards(IngamePlayerPosition position)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            if (position == IngamePlayerPosition.Bottom || position == IngamePlayerPosition.Top)
            {
                _clickedCard = null;
            }

            if (!_cards.ContainsKey(position))
            {
                return;
            }

            foreach (KeyValuePair<int, CardView> kvp in _cards[position])
            {
                // DestroyImmediate removes the object at once instead of at the end of the frame.
                Object.DestroyImmediate(kvp.Value.gameObject);
            }

            _cards.Remove(position);
        }

        /// <summary>
        /// Animates a deal from the dealer pile and returns its duration in seconds, including a
        /// final 0.5 s margin. Each dealt card is a pile card that flies to a seat container and is
        /// destroyed on arrival; the real face-up hand is built by OpenCards after the animation.
        /// With firstTime the pile is rebuilt as a full deck and four cards also go to the table.
        /// </summary>
        private float DealCards(int[] cards, int lastCard = 0, int[] deskCards = null, bool firstTime = false, bool firstCardsTaken = false, int remainingCards = 52, int activeSlot = -1)
        {
            if (View == null || View.gameObject == null)
            {
                return 0;
            }

            // A non-positive activeSlot falls back to the model's current active slot as the
            // reference for where dealing starts.
            if (activeSlot <= 0)
            {
                activeSlot = this.IngameModel.ActiveSlot;
            }

            this.ViewManagerService.Destroy<WaitingView>();

            if (firstTime)
            {
                this.ClearCards(IngamePlayerPosition.None);
                this.ClearCardStacks();
                this.ClearDealer();

                // place the dealer card on our left on the top
                if (lastCard > 0)
                {
                    CardView cardView = CreateCard(lastCard);
                    cardView.ShadowLeftImage.gameObject.SetActive(false);
                    cardView.ShadowRightImage.gameObject.SetActive(true);
                    cardView.GetComponent<RectTransform>().SetParent(View.Dealer, false);
                    cardView.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    cardView.GetComponent<RectTransform>().anchoredPosition = new Vector2(70, -30);
                }

                // With a face-up bottom card the pile gets 51 backs, otherwise 52, so it shows 52
                // cards either way.
                for (int i = 0; i < (51 + (lastCard > 0 ? 0 : 1)); i++)
                {
                    CardView cardView = CreateCard();
                    cardView.ShadowLeftImage.gameObject.SetActive(false);
                    cardView.ShadowRightImage.gameObject.SetActive(false);
                    cardView.GetComponent<RectTransform>().SetParent(View.Dealer, false);
                    cardView.GetComponent<RectTransform>().anchoredPosition = new Vector2(i / 4f, i / 4f);
                }
            }

            // Only the number of entries matters below: the loop resolves each seat through slot
            // arithmetic, and on a first deal the last entry stands for the table.
            List<IngamePlayerPosition> slots = new List<IngamePlayerPosition>();
            if (RoomService.CurrentGame.MaxUsers == 2)
            {
                slots.Add(IngamePlayerPosition.Bottom);
                slots.Add(IngamePlayerPosition.Top);

                if (firstTime)
                {
                    slots.Add(IngamePlayerPosition.None);
                }
            }
            else
            {
                slots.Add(IngamePlayerPosition.Bottom);
                slots.Add(IngamePlayerPosition.Top);
                slots.Add(IngamePlayerPosition.Right);
                slots.Add(IngamePlayerPosition.Left);

                if (firstTime)
                {
                    slots.Add(IngamePlayerPosition.None);
                }
            }

            // One round of four cards for each entry.
            int[] cardCounts = new[] {4};
            int index = 0;
            float totalAnimationTime = 0;
            // The start is computed with an offset of -1 from activeSlot, and the loop then
            // offsets from it by 1 up to the number of entries.
            int startingAt = this.IngameModel.CalculateSlot(-1, activeSlot, RoomService.CurrentGame.MaxUsers);

            foreach (int count in cardCounts)
            {
                // place top, right, left and maybe center with a delay
                for (int i = 1; i <= slots.Count; i++)
                {
                    IngamePlayerPosition position = this.IngameModel.GetPosition(this.IngameModel.CalculateSlot(i, startingAt, RoomService.CurrentGame.MaxUsers));
                    if (firstTime && i == slots.Count)
                    {
                        position = IngamePlayerPosition.None;
                    }

                    for (int j = 0; j < count; j++)
                    {
                        // Cards are taken from the top of the pile (the last child) downwards.
                        // index counts the cards dealt so far, and the children are destroyed only
                        // when their tweens end, so indices stay stable during the loop; if the
                        // pile runs short, the card is skipped.
                        int childIndex = View.Dealer.childCount - 1 - index;
                        if (childIndex < 0 || childIndex >= View.Dealer.childCount)
                        {
                            continue;
                        }

                        Transform cardTransform = View.Dealer.GetChild(childIndex);
                        var cardComponent = cardTransform.GetComponent<CardView>();
                        if (cardComponent != null)
                        {
                            cardComponent.IsHidden = true;
                            this.UpdateCardViewVisual(cardComponent);
                        }

                        cardTransform.DOKill(true);
                        // Card j of entry i starts at totalAnimationTime + 0.1·i + 0.05·j. For
                        // example, the third card (j = 2) of the second entry starts at 0.2 + 0.2
                        // + 0.1 = 0.5 s, because totalAnimationTime is 0.2 after the first entry.
                        cardTransform
                            .GetComponent<RectTransform>()
                            .DOAnchorPos(GetRelativePosition(View.Dealer, _containers[position]), 0.2f)
                            .SetDelay(totalAnimationTime + 0.1f * i + 0.05f * j)
                            .OnComplete(() => { Object.DestroyImmediate(cardTransform.gameObject); });

                        cardTransform.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, 90), 0.15f).SetDelay(totalAnimationTime + 0.1f * i + 0.05f * j);

                        index++;
                    }

                    totalAnimationTime += 0.2f;
                }

                // Worked total for two players on a first deal (three entries): the entry loop
                // adds 0.2 three times, giving 0.6, and this line adds 0.3 + 0.2 for 1.1 s. Desk
                // cards then open at 0.9 s, the hand at 1.3 s, and the method returns 1.8 s.
                totalAnimationTime += 0.1f * slots.Count + 0.05f * count;
            }

            // The deal sound plays once now and then, one sound length minus 0.05 s apart, max(1,
            // entries - 1) more times; three entries give three plays.
            this.PlayAudio.Dispatch(PistiSounds.Instance.CardDeal, 1f);
            DOVirtual.DelayedCall(PistiSounds.Instance.CardDeal.length - 0.05f, () =>
            {
                this.PlayAudio.Dispatch(PistiSounds.Instance.CardDeal, 1f);
            }).SetLoops(Mathf.Max(1, slots.Count - 1));

            if (firstTime && deskCards != null)
            {
                DOVirtual.DelayedCall(totalAnimationTime - 0.2f, () => { OpenDeskCards(deskCards, firstTime, firstCardsTaken); });
            }

            // The local player's hand appears face up 0.2 s after the deal's computed end.
            DOVirtual.DelayedCall(totalAnimationTime + 0.2f, () =>
            {
                this.OpenCards(IngameModel.GetPosition(IngameModel.SlotFixed), cards);
                _cardsDealt = true;
            });

            return (totalAnimationTime + 0.2f + 0.5f);
        }

        /// <summary>
        /// Destroys every pile card, iterating from the last child so DestroyImmediate's removals
        /// don't shift the indices still to visit.
        /// </summary>
        private void ClearDealer()
        {
            if (View.Dealer == null || View.Dealer.gameObject == null)
            {
                return;
            }

            for (int i = View.Dealer.childCount - 1; i >= 0; i--)
            {
                Transform child = View.Dealer.GetChild(i);
                if (child == null || child.gameObject == null)
                {
                    continue;
                }

                Object.DestroyImmediate(View.Dealer.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Empties the captured-card stacks. A child tagged PistiContainer is kept as a holder and
        /// only its cards are destroyed, since SweepCards sends pisti cards into a stack's first
        /// child; other children are destroyed. There is no left stack, because SweepCards routes
        /// both side seats to RightCardStack.
        /// </summary>
        private void ClearCardStacks()
        {
            foreach (RectTransform currentTransform in new RectTransform[] {View.BottomCardStack, View.RightCardStack, View.TopCardStack})
            {
                if (currentTransform == null || currentTransform.gameObject == null)
                {
                    continue;
                }

                for (int i = currentTransform.childCount - 1; i >= 0; i--)
                {
                    Transform child = currentTransform.GetChild(i);
                    if (child.tag == "PistiContainer")
                    {
                        for (int j = child.childCount - 1; j >= 0; j--)
                        {
                            Object.DestroyImmediate(child.GetChild(j).gameObject);
                        }
                    }
                    else
                    {
                        Object.DestroyImmediate(child.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a view for each card value and puts it in the seat's container or the given one,
        /// clearing the seat first unless told not to. With store, each view is recorded in
        /// _cards[position] by value, so repeated values are skipped. No animation runs here;
        /// OpenCards and OpenDeskCards position the views afterwards.
        /// </summary>
        private void PlaceCards(IngamePlayerPosition position, int[] values, bool store = false, RectTransform container = null, bool clearContainer = true)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            // Without an explicit container, the seat must be one of the mapped positions.
            if (container == null && !this._containers.ContainsKey(position))
            {
                return;
            }

            if (container == null)
            {
                container = this._containers[position];
            }

            if (clearContainer)
            {
                ClearCards(position);
            }

            if (store)
            {
                if (!this._cards.ContainsKey(position))
                {
                    this._cards.Add(position, new Dictionary<int, CardView>());
                }

                // The stored map is emptied even when clearContainer is false, so views from an
                // earlier call stop being tracked.
                this._cards[position].Clear();
            }

            foreach (int val in values)
            {
                if (store && this._cards[position].ContainsKey(val))
                {
                    continue;
                }

                CardView cardView = CreateCard(val);
                cardView.ShadowLeftImage.gameObject.SetActive(false);
                cardView.ShadowRightImage.gameObject.SetActive(false);

                if (container != View.Dealer)
                {
                    // Seat shadows: left shadow for Bottom and Right, right shadow for Top and
                    // Left; cards placed on the pile get none.
                    cardView.ShadowLeftImage.gameObject.SetActive(position == IngamePlayerPosition.Bottom || position == IngamePlayerPosition.Right);
                    cardView.ShadowRightImage.gameObject.SetActive(position == IngamePlayerPosition.Top || position == IngamePlayerPosition.Left);
                }

                // Each card is first parented to the pile with zero world rotation, then moved
                // into the target container with its world transform kept, so it stays at the
                // pile's spot, unrotated, until its caller repositions it.
                cardView.GetComponent<RectTransform>().SetParent(View.Dealer, false);
                cardView.GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.zero);

                if (container != View.Dealer)
                {
                    cardView.GetComponent<RectTransform>().SetParent(container, true);
                }

                if (store)
                {
                    _cards[position].Remove(val);
                    _cards[position].Add(val, cardView);
                }
            }
        }

        /// <summary>
        /// Instantiates a card prefab with the given value, 0 by default, which OpenCards treats as
        /// hidden. Its button starts disabled, and PositionCards enables it once the card is laid
        /// out in a hand. Clicks and pointer events are routed to OnCardClicked and
        /// OnCardPointerEvent with this view.
        /// </summary>
        private CardView CreateCard(int value = 0)
        {
            CardView cardView = Object.Instantiate(View.CardPrefab).GetComponent<CardView>();
            cardView.Button.interactable = false;
            cardView.ShadowLeftImage.gameObject.SetActive(false);
            cardView.ShadowRightImage.gameObject.SetActive(false);
            cardView.DisabledImage.gameObject.SetActive(false);

            cardView.Card.Value = value;

            cardView.Button.onClick.AddListener(() => { OnCardClicked(cardView); });

            cardView.OnPointerSignal.AddListener((type) => { OnCardPointerEvent(cardView, type); });

            UpdateCardViewVisual(cardView);

            return cardView;
        }

        /// <summary>
        /// Picks the sprite array for the card's suit and uses element Rank - 1, so ranks are
        /// 1-based: rank 1 uses element 0. When no array matches or it has fewer than Rank sprites,
        /// only the back shows and the face is made transparent. Otherwise IsHidden chooses back or
        /// face, but the face sprite is assigned either way.
        /// </summary>
        private void UpdateCardViewVisual(CardView view)
        {
            // The object name becomes Suit_Rank; SweepCards appends "_queued" to mark cards
            // already being swept, and calling this again resets the name.
            view.gameObject.name = view.Card.Suit + "_" + view.Card.Rank;

            Sprite[] sprites = null;
            switch (view.Card.Suit)
            {
                case CardSuit.Clubs:
                    sprites = View.CardClubs;
                    break;

                case CardSuit.Diamonds:
                    sprites = View.CardDiamonds;
                    break;

                case CardSuit.Hearts:
                    sprites = View.CardHearts;
                    break;

                case CardSuit.Spades:
                    sprites = View.CardSpades;
                    break;
            }

            if (sprites != null && sprites.Length >= view.Card.Rank)
            {
                view.BackImage.gameObject.SetActive(view.IsHidden);
                view.CardImage.gameObject.SetActive(!view.IsHidden);
                view.CardImage.sprite = sprites[view.Card.Rank - 1];
                view.CardImage.color = Color.white;
            }
            else
            {
                view.BackImage.gameObject.SetActive(true);
                view.CardImage.gameObject.SetActive(false);
                view.CardImage.color = new Color(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Fans a hand around its container's center; centerized is the offset from the middle, so
        /// with 4 cards indices 0..3 become -2, -1, 0, 1. Bottom spreads cards 85 units apart on a
        /// curve y = -|c|·(4 + 1.3·|c|): c = -2 gives (-170, -13.2) and c = 1 gives (85, -5.3). Top
        /// uses 80 units on a flat line, Left and Right 45 units on the same curve, and a selected
        /// card rises by 80.
        /// </summary>
        private Vector2 CalculateCardPosition(IngamePlayerPosition position, int index, bool clicked = false)
        {
            if (!this._cards.ContainsKey(position))
            {
                return Vector2.zero;
            }

            int count = _cards[position].Count;

            int centerized = index - Mathf.FloorToInt(count / 2f);
            Vector2 res = Vector2.zero;

            res.x = Mathf.Abs(centerized) * 85 * (centerized < 0 ? -1 : 1);
            res.y = Mathf.Abs(centerized) * (-4f + -1.3f * Mathf.Abs(centerized));

            if (position == IngamePlayerPosition.Top)
            {
                res.x = Mathf.Abs(centerized) * 80 * (centerized < 0 ? -1 : 1);
                res.y = 0;
            }
            else if (position == IngamePlayerPosition.Right || position == IngamePlayerPosition.Left)
            {
                res.x = Mathf.Abs(centerized) * 45 * (centerized < 0 ? -1 : 1);
            }

            if (clicked)
            {
                res.y += 80;
            }

            return res;
        }

        /// <summary>
        /// Tilt matching the fan: 3 degrees per step from the middle, positive for the middle card
        /// and those left of it and negative to the right. With 4 cards, c = -2 gives 6 and c = 1
        /// gives -3; Top cards stay upright.
        /// </summary>
        private float CalculateCardRotation(IngamePlayerPosition position, int index)
        {
            if (!this._cards.ContainsKey(position))
            {
                return 0;
            }

            int count = _cards[position].Count;
            int centerized = index - Mathf.FloorToInt(count / 2f);

            if (position == IngamePlayerPosition.Top)
            {
                return 0;
            }

            return Mathf.Abs(centerized) * 3 * (centerized <= 0 ? 1 : -1);
        }

        /// <summary>
        /// Tweens each stored card of a seat to its fan position, rotation and unit scale over 0.3
        /// s and makes it clickable. The fan index follows the order in which the dictionary yields
        /// the cards.
        /// </summary>
        private void PositionCards(IngamePlayerPosition position)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            if (!this._cards.ContainsKey(position))
            {
                return;
            }

            int i = 0;
            foreach (KeyValuePair<int, CardView> kvp in this._cards[position])
            {
                var rect = kvp.Value.GetComponent<RectTransform>();
                // Running tweens are dropped first so an older move can't pull the card elsewhere.
                rect.DOKill();
                rect.DOAnchorPos(this.CalculateCardPosition(position, i, kvp.Value.Clicked), 0.3f);
                rect.DOLocalRotate(new Vector3(0f, 0f, this.CalculateCardRotation(position, i)), 0.3f);
                rect.DOScale(Vector3.one, 0.3f);
                kvp.Value.Button.interactable = true;
                i++;
            }
        }

        /// <summary>
        /// Writes the active slot to IngameModel; -1 means no seat may play, which OnCardClicked
        /// relies on to reject clicks. Nothing is written once the view is gone.
        /// </summary>
        private void SetActiveSlot(int slot)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            IngameModel.ActiveSlot = slot;
        }

        /// <summary>
        /// Queue step that moves a card to the table. It reuses the seat's stored view for that
        /// value, or else creates a view inside the seat container, then shows its face and tweens
        /// it to the seat's landing spot in the center. QueueItemDone follows after the animation,
        /// plus 0.3 s when the remaining hand must close up.
        /// </summary>
        private void PlayCard(int cardValue, IngamePlayerPosition position)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            _currentTurnCards.Add(new Card() { Value = cardValue});

            RectTransform card = null;
            if (this._cards.ContainsKey(position) && _cards[position].ContainsKey(cardValue))
            {
                card = _cards[position][cardValue].GetComponent<RectTransform>();
                _cards[position].Remove(cardValue);
            }

            if (card == null)
            {
                card = CreateCard(cardValue).GetComponent<RectTransform>();
                card.GetComponent<CardView>().ShadowLeftImage.gameObject.SetActive(position == IngamePlayerPosition.Bottom || position == IngamePlayerPosition.Right);
                card.GetComponent<CardView>().ShadowRightImage.gameObject.SetActive(position == IngamePlayerPosition.Top || position == IngamePlayerPosition.Left);
                card.SetParent(this._containers[position], false);

                // Reaching here with a stored hand means the played value was not in it; for a
                // spectator that hand is discarded.
                if (this._cards.ContainsKey(position) && this.IngameModel.AmISpectator)
                {
                    Debug.LogWarning("Server sent wrong cards");
                    ClearCards(position);
                }
            }

            // DOKill(true) completes any running tween at once, so the card starts from that
            // tween's end state.
            card.DOKill(true);

            CardView cardView = card.GetComponent<CardView>();
            cardView.Button.interactable = false;
            cardView.SetDisabled(false);
            cardView.Card.Value = cardValue;
            this.UpdateCardViewVisual(cardView);

            // Reparenting with the world transform kept leaves the card where it is on screen, so
            // the tweens below start from the hand.
            card.SetParent(View.CenterCardContainer, true);

            this.PlayAudio.Dispatch(PistiSounds.Instance.CardPlay, 1f);

            float delay = 0;
            if (position != IngamePlayerPosition.Bottom)
            {
                card.DOAnchorPos(CenterCardPositions[position], 0.3f);
                card.DOScale(new Vector3(0.8f, 0.8f, 1f), 0.3f);
                // Cards from other seats glide straight in, shrink to 0.8 and turn to 180 plus the
                // seat rotation plus a random -40..40 degrees.
                card.DORotate(new Vector3(0, 0, 180 + CenterCardRotations[position] + Random.Range(CenterCardRotationRandomize * -1, CenterCardRotationRandomize)), 0.3f);

                delay += 0.3f;
            }
            else
            {
                // The local card first pops the opposite way, to (0, 15) for the bottom offset (0,
                // -30), while growing to 1.2, then drops onto (0, -30) at 0.8 scale; its 0.5 s
                // rotation sets the step's delay.
                card.DOAnchorPos(CenterCardPositions[position] * -0.5f, 0.2f);
                card.DORotate(new Vector3(0, 0, 180 + CenterCardRotations[position] + Random.Range(CenterCardRotationRandomize * .5f, CenterCardRotationRandomize)), 0.5f);
                card.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.2f).OnComplete(() =>
                {
                    card.DOAnchorPos(CenterCardPositions[position], 0.2f);
                    card.DOScale(new Vector3(0.8f, 0.8f, 1f), 0.2f);
                });

                delay += 0.5f;
            }

            // If the seat still has a stored hand, the gap is closed and 0.3 s is added for that
            // layout.
            if (this._cards.ContainsKey(position))
            {
                delay += 0.3f;
                PositionCards(position);
            }

            DOVirtual.DelayedCall(delay, this.QueueItemDone);
        }

        /// <summary>
        /// Shows a seat's hand face up. A 0 among the values means hidden cards, and then nothing
        /// is built; otherwise the views are stored, snapped to the container's center and fanned
        /// out from there by PositionCards.
        /// </summary>
        private void OpenCards(IngamePlayerPosition position, int[] cards)
        {
            if (View == null || View.gameObject == null)
            {
                return;
            }

            // contain hidden cards => do nothing
            if (Array.IndexOf(cards, 0) > -1)
            {
                return;
            }

            PlaceCards(position, cards, true);

            foreach (KeyValuePair<int, CardView> kvp in this._cards[position])
            {
                kvp.Value.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            PositionCards(position);
        }

        /// <summary>
        /// Lays out the table cards and records the face-down ones. Before the first cards are
        /// taken, the first three views are face down and the fourth face up, all in a row from x =
        /// -90 in 30-unit steps (-90, -60, -30, 0). Other cards go to the landing spot of a seat
        /// found by stepping i slots from SlotFixed, with a random tilt. Each view stays inactive
        /// until its tween starts, so the cards appear one after another.
        /// </summary>
        private void OpenDeskCards(int[] cards, bool firstTime = false, bool firstCardsTaken = false)
        {
            PlaceCards(IngamePlayerPosition.None, cards, store: true, clearContainer: true);
            int i = 0;

            var cardsList = new List<Card>();
            var spritesList = new List<Sprite>();

            foreach (var kvp in _cards[IngamePlayerPosition.None])
            {
                var rect = kvp.Value.GetComponent<RectTransform>();
                if (!firstCardsTaken && i < 3)
                {
                    kvp.Value.IsHidden = true;
                    this.UpdateCardViewVisual(kvp.Value);
                    // The value and face sprite of each face-down card are collected; the sprite
                    // is the face because UpdateCardViewVisual assigns it even for hidden cards.
                    cardsList.Add(kvp.Value.Card);
                    spritesList.Add(kvp.Value.CardImage.sprite);
                }

                rect.DOKill(true);
                if (kvp.Value.IsHidden || (!firstCardsTaken && i == 3))
                {
                    // desk cards
                    rect.anchoredPosition = new Vector2(-90, 0);
                    rect.localRotation = new Quaternion(0, 0, 0, 0);
                    rect.gameObject.SetActive(false);

                    // Card i starts after 0.1·i s and takes 0.1 + 0.1·i s, so the fourth card
                    // starts at 0.3 s and arrives at 0.7 s.
                    rect
                        .DOAnchorPos(new Vector2(-90 + (i * 30), 0), 0.1f + i * 0.1f)
                        .SetDelay(i * 0.05f + i * 0.05f)
                        .OnStart(() => { rect.gameObject.SetActive(true); });
                }
                else
                {
                    IngamePlayerPosition animationPosition = IngameModel.GetPosition(IngameModel.CalculateSlot(i, IngameModel.SlotFixed, RoomService.CurrentGame.MaxUsers));
                    rect.anchoredPosition = Vector2.zero;
                    rect.gameObject.SetActive(false);
                    rect
                        .DOAnchorPos(CenterCardPositions[animationPosition], 0.05f)
                        .SetDelay(i * 0.05f)
                        .OnStart(() => { rect.gameObject.SetActive(true); });
                    rect.DOLocalRotate(new Vector3(0, 0, CenterCardRotations[animationPosition] + Random.Range(CenterCardRotationRandomize * -1, CenterCardRotationRandomize)), 0.05f).SetDelay(i * 0.05f);
                }

                i++;
            }

            // Both arrays are overwritten on every call, so they end up empty once the first cards
            // have been taken.
            PistiModel.HiddenCards = cardsList.ToArray();
            PistiModel.HiddenCardSprites = spritesList.ToArray();
        }

        /// <summary>
        /// Queue step that collects every card in the center container into the winner's stack.
        /// Left and right seats share RightCardStack, the top seat uses TopCardStack only with two
        /// players, and other seats use BottomCardStack. A normal sweep turns the cards face down
        /// into a diagonal pile; a pisti sends them face up into the stack's first child, if it has
        /// one, and plays the pisti animation. QueueItemDone fires once the tweens have had time to
        /// finish.
        /// </summary>
        private void SweepCards(int slot, bool isPisti)
        {
            // The children are copied first because each card is reparented when its tween ends.
            List<RectTransform> children = new List<RectTransform>();
            for (int i = 0; i < View.CenterCardContainer.childCount; i++)
            {
                children.Add(View.CenterCardContainer.GetChild(i).GetComponent<RectTransform>());
            }

            this._currentTurnCards.Clear();

            IngamePlayerPosition position = this.IngameModel.GetPosition(slot);
            if (!this._containers.ContainsKey(position))
            {
                return;
            }

            RectTransform targetContainer = View.BottomCardStack;
            if (position == IngamePlayerPosition.Left || position == IngamePlayerPosition.Right)
            {
                targetContainer = View.RightCardStack;
            }
            else if (position == IngamePlayerPosition.Top && RoomService.CurrentGame.MaxUsers == 2)
            {
                targetContainer = View.TopCardStack;
            }

            if (isPisti && targetContainer.childCount > 0)
            {
                targetContainer = targetContainer.GetChild(0).GetComponent<RectTransform>();
            }
            
            bool showHiddenCards = false;
            RectTransform shownPisti = null;
            // The top stack grows in the opposite diagonal direction, so its offsets are
            // multiplied by -1.
            var multiply = targetContainer == View.TopCardStack ? -1 : 1;
            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                // Cards tagged by an earlier sweep are still moving, so they are skipped rather
                // than swept twice.
                if (child.gameObject.name.IndexOf("_queued", StringComparison.InvariantCulture) > -1)
                {
                    continue;
                }

                if (child.GetComponent<CardView>() == null)
                {
                    continue;
                }

                // A face-down card going to the local player or, with four players, to their
                // partner makes HiddenCardsView open after the loop.
                if (child.GetComponent<CardView>().IsHidden)
                {
                    if (slot == IngameModel.SlotFixed || 
                        (RoomService.CurrentGame.MaxUsers == 4 && slot == IngameModel.PartnerSlot))
                    {
                        showHiddenCards = true;
                    }   
                }

                if (isPisti && shownPisti == null)
                {
                    shownPisti = child;
                }

                child.gameObject.name += "_queued";

                child.DOKill(true);
                // Cards wait 1 s for a pisti or 0.5 s otherwise, then slide to the container
                // center, each taking 0.05 s longer than the one before.
                child
                    .DOAnchorPos(Vector2.zero, 0.2f + i * 0.05f)
                    .SetDelay(isPisti ? 1f : 0.5f);
                child
                    .DOLocalRotate(new Vector3(0f, 0f, CenterCardRotations[position] * -1), 0.2f + i * 0.05f)
                    .SetDelay(isPisti ? 1f : 0.5f)
                    .OnComplete(() =>
                {
                    child.GetComponent<CardView>().ShadowRightImage.gameObject.SetActive(false);
                    child.GetComponent<CardView>().ShadowLeftImage.gameObject.SetActive(false);
                    child.DOKill(true);

                    child.SetParent(targetContainer, true);
                    child.DOLocalRotate(Vector3.zero, 0.2f);

                    if (!isPisti)
                    {
                        child.GetComponent<CardView>().IsHidden = true;
                        this.UpdateCardViewVisual(child.GetComponent<CardView>());
                        // The pile offset is sibling index / 4 on both axes: the ninth card (index
                        // 8) lands at (2, 2), or (-2, -2) on the top stack.
                        child
                            .DOAnchorPos(new Vector2(child.GetSiblingIndex() / 4f * multiply, child.GetSiblingIndex() / 4f * multiply), 0.2f);
                    }
                    else
                    {
                        child.GetComponent<CardView>().IsHidden = false;
                        this.UpdateCardViewVisual(child.GetComponent<CardView>());
                        // Every pisti card slides to the spot of the first pisti card, at x = its
                        // sibling index × 40, and all but that card are destroyed, leaving one
                        // face-up card per pisti in the row.
                        child.DOAnchorPos(new Vector2((shownPisti ?? child).GetSiblingIndex() * 40, 0), 0.2f).OnComplete(() =>
                        {
                            if (child != shownPisti)
                            {
                                Object.DestroyImmediate(child.gameObject);
                            }
                        });
                    }
                });
            }

            if (isPisti)
            {
                PlayPistiAnimation();
            }
            else
            {
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    this.PlayAudio.Dispatch(PistiSounds.Instance.CardSweep, 1f);
                });
            }

            if (showHiddenCards)
            {
                ViewManagerService.Create<HiddenCardsView>();
            }

            // A normal sweep of 5 cards releases the queue after 0.5 + 0.5 + 0.25 = 1.25 s. The
            // last card needs its 0.5 s delay, a 0.4 s slide and a 0.2 s settle, 1.1 s in all.
            DOVirtual.DelayedCall((isPisti ? 1f : 0.5f) + 0.5f + children.Count * 0.05f, this.QueueItemDone);
        }

        /// <summary>
        /// Plays the pisti sound and shows the animator in Base.Pisti, hiding it again after 1.7 s.
        /// </summary>
        private void PlayPistiAnimation()
        {
            this.PlayAudio.Dispatch(PistiSounds.Instance.Pisti, 1f);
            View.PistiAnimator.gameObject.SetActive(true);
            View.PistiAnimator.Play(Animator.StringToHash("Base.Pisti"));
            DOVirtual.DelayedCall(1.7f, () =>
            {
                View.PistiAnimator.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Maps the pointer's screen position into the card's parent space and back to world space,
        /// returned as a 2D point; for the top seat the screen position is negated first.
        /// </summary>
        private Vector2 GetPositionOfMouse(IngamePlayerPosition position, CardView view)
        {
            Vector3 mousePos = Input.mousePosition;
            if (position == IngamePlayerPosition.Top)
            {
                mousePos *= -1;
            }

            Vector2 res;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(view.transform.parent.GetComponent<RectTransform>(), mousePos, null, out res);
            return view.transform.parent.TransformPoint(res);
        }

        /// <summary>
        /// Handles hover and drag on hand cards. Enter raises an unselected card 40 units above its
        /// fan spot, and Exit returns it. Down and Up act only for a non-spectator on enabled,
        /// interactable Bottom or Top cards: the first event for a card stores the pointer offset
        /// and lifts it. On Up, a vertical move of more than 60 units counts as drag-to-play.
        /// </summary>
        private void OnCardPointerEvent(CardView view, CardViewPointerEventType type)
        {
            RectTransform rect = view.GetComponent<RectTransform>();
            RectTransform container = rect.parent.GetComponent<RectTransform>();
            IngamePlayerPosition position = _positionsByContainer.ContainsKey(container) ? _positionsByContainer[container] : IngamePlayerPosition.None;

            Vector2 cardOffset = new Vector2(0, 40);

            if (type == CardViewPointerEventType.Enter || type == CardViewPointerEventType.Exit)
            {
                // Table and deck cards have no hand slot to move to.
                if (position == IngamePlayerPosition.None)
                {
                    return;
                }

                Vector2 additional = Vector2.zero;
                if (!view.Clicked && type == CardViewPointerEventType.Enter)
                {
                    additional = cardOffset;
                }

                rect.DOKill(true);
                // The fan spot comes from the sibling index, and a selected card keeps its 80-unit
                // raise.
                rect.DOAnchorPos(this.CalculateCardPosition(position, rect.GetSiblingIndex(), view.Clicked) + additional, 0.3f);
            }
            else if (type == CardViewPointerEventType.Down || type == CardViewPointerEventType.Up)
            {
                if (IngameModel.AmISpectator || view.IsDisabled() || !view.Button.interactable)
                {
                    return;
                }

                if (position == IngamePlayerPosition.None || position == IngamePlayerPosition.Left || position == IngamePlayerPosition.Right)
                {
                    return;
                }

                if (this._movingCard != view)
                {
                    // The pointer-to-card offset is kept so the release distance measures the drag
                    // itself, not where on the card it was grabbed.
                    this._movingCardDiff = GetPositionOfMouse(position, view) - (Vector2)view.GetComponent<RectTransform>().localPosition;
                    this._movingCard = view;

                    this.PositionCards(position);

                    rect.DOKill(true);
                    rect.DOAnchorPos(this.CalculateCardPosition(position, rect.GetSiblingIndex(), view.Clicked) + cardOffset, 0.3f);
                }

                if (type == CardViewPointerEventType.Up)
                {
                    Vector2 distance = this.CalculateCardPosition(position, view.GetComponent<RectTransform>().GetSiblingIndex()) + cardOffset;
                    // distance = pointer minus stored offset minus lifted fan spot; releasing 70
                    // units above the lifted spot gives |y| = 70, more than 60, so the card is
                    // played.
                    distance = GetPositionOfMouse(position, view) - this._movingCardDiff - distance;
                    // The next press, on this card too, takes its own pointer offset.
                    this._movingCard = null;

                    if (Mathf.Abs(distance.y) > 60)
                    {
                        // An earlier selected card is lowered so only one card is raised.
                        if (this._clickedCard != view && this._clickedCard != null)
                        {
                            this._clickedCard.Clicked = false;
                        }

                        // Making this view the selection first lets OnCardClicked treat the call
                        // as a confirmation and play the card at once.
                        this._clickedCard = view;
                        this._clickedCard.Clicked = true;
                        this.OnCardClicked(view);

                        PositionCards(position);
                    }
                    else
                    {
                        PositionCards(position);
                    }
                }
            }
        }

        /// <summary>
        /// Two-step play: the first click on a hand card selects and raises it, and a click on the
        /// selected card, or an autoPlay call, plays it. A play needs a non-spectator whose slot is
        /// active, whose active position is the card's seat, and that seat must be Bottom. The turn
        /// is then cleared, the card animation queued, and the value sent to the server as "s" of
        /// the PlayedCard extension request.
        /// </summary>
        private void OnCardClicked(CardView view, bool autoPlay = false)
        {
            RectTransform container = view.transform.parent.GetComponent<RectTransform>();
            IngamePlayerPosition position = _positionsByContainer.ContainsKey(container) ? _positionsByContainer[container] : IngamePlayerPosition.None;

            if (position == IngamePlayerPosition.None)
            {
                return;
            }

            // stop showing another clicked card
            if (_clickedCard != view && _clickedCard != null)
            {
                _clickedCard.Clicked = false;
                _clickedCard = null;
                this.PositionCards(position);
            }

            // A disabled card can end another card's selection above, but is never itself selected
            // or played.
            if (view.IsDisabled())
            {
                return;
            }

            // autoPlay skips the selection step and plays directly.
            if (this._clickedCard == null && !autoPlay)
            {
                this._clickedCard = view;
                this._clickedCard.Clicked = true;
                this.PositionCards(position);
                return;
            }

            if (!autoPlay)
            {
                // IngameCleanAutoPlayCount is dispatched for user confirmations even when the
                // checks below then reject the play.
                this.IngameCleanAutoPlayCount.Dispatch();
            }

            if (this.IngameModel.AmISpectator)
            {
                return;
            }

            if (this.IngameModel.ActiveSlot != this.IngameModel.Slot)
            {
                return;
            }

            if (this.IngameModel.ActivePosition != position)
            {
                return;
            }

            if (position != IngamePlayerPosition.Bottom)
            {
                return;
            }

            // Clearing the active slot before sending blocks a second card from being played until
            // a server message sets the next slot.
            this.SetActiveSlot(-1);

            view.Button.interactable = false;
            view.SetDisabled(false);

            this.AddToQueue(() =>
            {
                this.PlayCard(view.Card.Value, position);
            });

            this.AddToQueue(() =>
            {
                // The queued clear keeps the turn off after the local animation; RunCardPlayed
                // later activates vo.NextSlot.
                this.SetActiveSlot(-1);
                this.QueueItemDone();
            });

            SFSObject data = SFSObject.NewInstance();
            data.PutInt("s", view.Card.Value);

            // The server's answer arrives through PistiCardPlayed, where RunCardPlayed does not
            // animate the local player's card again.
            SmartFoxService.Send(new ExtensionRequest(PistiExtensionCommands.PlayedCard, data, RoomService.CurrentGame), SmartFoxQueueType.NONE);
        }

        /// <summary>
        /// Undoes OnRegister: destroys the score badges, stops the repeating scoreboard call,
        /// clears the stored game details, removes every listener it added, and closes the
        /// "ingame-coop-info" alert and the waiting view.
        /// </summary>
        public override void OnRemove()
        {
            foreach (var kvp in _handCountIndicators)
            {
                if (kvp.Value == null || kvp.Value.gameObject == null)
                {
                    continue;
                }

                // This is Unity's deferred Destroy, unlike the DestroyImmediate used for cards.
                Destroy(kvp.Value.gameObject);
            }

            // The repeated scoreboard disabling stops with the view, whose indicators are gone.
            if (_disableScoreboardTween != null)
            {
                _disableScoreboardTween.Kill();
            }

            this.PistiModel.GameDetails = null;
            this.ScoreboardReady.RemoveListener(this.DisableScoreboard);
            this.ScoreboardFailed.RemoveListener(this.DisableScoreboard);
            this.DestroyGame.RemoveListener(this.OnDestroyGame);
            this.GameStarting.RemoveListener(this.OnGameStarting);
            this.GameStarted.RemoveListener(this.OnGameStarted);
            this.PauseGame.RemoveListener(this.OnPauseGame);
            this.GameFinishedReady.RemoveListener(this.OnGameFinishedReady);
            this.GameFinished.RemoveListener(this.OnGameFinished);
            this.IngameAutoPlay.RemoveListener(this.OnIngameAutoPlay);
            this.SmartFoxUserExitRoom.RemoveListener(this.OnSmartFoxUserExitRoom);
            this.SmartFoxRoomVariablesUpdate.RemoveListener(this.OnSmartFoxRoomVariablesUpdate);
            this.PistiCardPlayed.RemoveListener(this.OnPistiCardPlayed);
            this.PistiSetFirstCards.RemoveListener(this.OnPistiSetFirstCards);

            this.DestroyAlertViewWithId.Dispatch("ingame-coop-info");

            this.ViewManagerService.Destroy<WaitingView>();
        }

        /// <summary>
        /// Enqueues the action and selects it at once if the queue is idle; an action added while
        /// another runs waits for that one's QueueItemDone.
        /// </summary>
        private void AddToQueue(Action action)
        {
            this._queue.Enqueue(action);
            this.RunQueue();
        }

        /// <summary>
        /// Ends the running step and selects the next one. It must be called once per step:
        /// skipping it stalls the queue, and a second call for the same step releases the following
        /// step before it finishes.
        /// </summary>
        private void QueueItemDone()
        {
            this._activeQueueAction = null;
            this._queueRunning = false;
            this.RunQueue();
        }

        /// <summary>
        /// Only selects the next action and does not invoke it; Update does that on the next frame,
        /// so an action never runs inside the call that queued it and at most one starts per frame.
        /// </summary>
        private void RunQueue()
        {
            if (_queueRunning)
            {
                return;
            }

            this._activeQueueAction = this._queue.Count > 0 ? this._queue.Dequeue() : null;
            this._queueRunning = this._activeQueueAction != null;
        }

        /// <summary>
        /// Called by Unity every frame. The field is cleared before invoking so the action's own
        /// QueueItemDone can select the next action, which then runs on a following frame;
        /// _queueRunning stays true until that call.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            if (_activeQueueAction == null)
            {
                return;
            }

            Action action = this._activeQueueAction;
            this._activeQueueAction = null;
            action();
        }
    }
}
