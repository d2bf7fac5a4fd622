/*
 * Runs the in-game table screen: it wires the screen's buttons and labels, keeps the seat views in
 * step with the SmartFox game room, and runs a turn countdown that auto-plays for an idle local
 * player or removes them. OnRegister subscribes to room and game signals and calls Reset, which
 * clears the model and countdown, lays out the seats again and may offer the owner a game with
 * bots. Room variable updates and user arrivals go through UpdateInfo, which refreshes the labels
 * and rebuilds the seats. Each change of active slot restarts the countdown, and its completion
 * counts consecutive local timeouts in _autoPlayCount. OnRemove removes each of the fourteen
 * listeners that OnRegister adds and tears down the related views.
 */
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Linq;
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.IngameService.Models.VOs;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.IngameViews;
using Assets.Game.Scripts.Views.RoomViews;
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    class IngameViewMediator : Mediator
    {
        /// <summary>
        /// Set to true only when the local player confirms a break, just before the pause request
        /// goes out, so OnPauseGame can tell the client that asked for the pause from the others.
        /// </summary>
        bool _amIPausedGame;
        /// <summary>
        /// The running turn countdown tween, or null when none runs. OnAutoPlayTimerComplete treats
        /// null as "already stopped" and ignores the call.
        /// </summary>
        Tweener _autoPlayTimer;
        /// <summary>
        /// Consecutive timeouts on the local player's own turn. Reset and IngameCleanAutoPlayCount
        /// set it back to zero; a third timeout in a row makes the player leave the game.
        /// </summary>
        int _autoPlayCount;

        /// <summary>
        /// Strange IoC fills these [Inject] properties before OnRegister runs, so the handlers
        /// below can use them without null checks.
        /// </summary>
        [Inject]
        public IngameView View { get; set; }
        [Inject]
        public IIngameModel IngameModel { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public IBreadcrumbsService BreadcrumbsService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        /// <summary>
        /// Signals shared with the rest of the game. Each one this mediator listens to is
        /// subscribed in OnRegister and unsubscribed in OnRemove, so a new handler needs entries in
        /// both places.
        /// </summary>
        [Inject]
        public InitGameSignal InitGame { get; set; }
        [Inject]
        public DestroyGameSignal DestroyGame { get; set; }
        [Inject]
        public SmartFoxRoomVariablesUpdateSignal SmartFoxRoomVariablesUpdate { get; set; }
        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }
        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }
        [Inject]
        public SmartFoxRoomRemoveSignal SmartFoxRoomRemove { get; set; }
        [Inject]
        public CloseIngameChatPanelSignal CloseIngameChatPanel { get; set; }
        [Inject]
        public ShowGameSettingsViewSignal ShowGameSettingsView { get; set; }
        [Inject]
        public DestroyGameSettingsViewSignal DestroyGameSettingsView { get; set; }
        [Inject]
        public PauseGameSignal PauseGame { get; set; }
        [Inject]
        public GameFinishedSignal GameFinished { get; set; }
        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }
        [Inject]
        public GameStartingSignal GameStarting { get; set; }
        [Inject]
        public GameStartedSignal GameStarted { get; set; }
        [Inject]
        public ScoreboardPrepareSignal ScoreboardPrepare { get; set; }
        [Inject]
        public ScoreboardReadySignal ScoreboardReady { get; set; }
        [Inject]
        public ScoreboardFailedSignal ScoreboardFailed { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }
        [Inject]
        public IAnalyticsService AnalyticsService { get; set; }
        [Inject]
        public GameIdleSignal GameIdle { get; set; }
        [Inject]
        public IngameActiveSlotChangedSignal IngameActiveSlotChanged { get; set; }
        [Inject]
        public IngameAutoPlaySignal IngameAutoPlay { get; set; }
        [Inject]
        public IngameCleanAutoPlayCountSignal IngameCleanAutoPlayCount { get; set; }
        [Inject]
        public ContainerResizeHeightSignal ContainerResizeHeight { get; set; }

        public override void OnRegister()
        {
            // With no room there is nothing to show. The view is destroyed from a call delayed by
            // 0.1 s, and the method returns before any listener, label or seat is set up.
            if (View.Room == null)
            {
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    ViewManagerService.Destroy(View);
                });
                return;
            }

            BreadcrumbsService.Add(View);

            if (View.RoomUserListContainer != null)
            {
                // The user list is parked one full width to the left, so a width of 300 gives x =
                // -300, and is hidden. OnRoomListButtonClicked slides it to x = 0, and
                // OnOverlayButtonClicked slides it back to the same spot.
                View.RoomUserListContainer.anchoredPosition = new Vector2(View.RoomUserListContainer.sizeDelta.x * -1, 0);
                View.RoomUserListContainer.gameObject.SetActive(false);
            }
            if (View.ChatPanel != null)
            {
                // The chat panel is parked one width to the right but left active.
                // OnRoomChatButtonClicked slides it to x = 0, and OnCloseIngameChatPanel slides it
                // back here and only then deactivates it.
                View.ChatPanel.anchoredPosition = new Vector2(View.ChatPanel.sizeDelta.x, 0);
                View.ChatPanel.gameObject.SetActive(true);
            }
            if (View.Overlay != null)
            {
                View.Overlay.gameObject.SetActive(false);
                // The overlay is a full-screen catcher that appears while a side panel is open.
                // Tapping it closes both panels.
                View.Overlay.onClick.AddListener(OnOverlayButtonClicked);
            }
            if (View.Dropdown != null)
            {
                View.Dropdown.SetActive(false);
            }
            if (View.BuyButton != null)
            {
                View.BuyButton.onClick.AddListener(OnBuyButtonClicked);
            }
            if (View.RoomListButton != null)
            {
                View.RoomListButton.onClick.AddListener(OnRoomListButtonClicked);
            }
            if (View.RoomChatButton != null)
            {
                View.RoomChatButton.onClick.AddListener(OnRoomChatButtonClicked);
            }
            if (View.DropdownButton != null)
            {
                View.DropdownButton.onClick.AddListener(OnDropdownButtonClicked);
            }
            if (View.BreakButton != null)
            {
                View.BreakButton.onClick.AddListener(OnBreakButtonClicked);
            }
            if (View.ScoreboardButton != null)
            {
                View.ScoreboardButton.onClick.AddListener(OnScoreboardButtonClicked);
            }
            if (View.GameSettingsButton != null)
            {
                View.GameSettingsButton.onClick.AddListener(OnGameSettingsButtonClicked);
            }
            if (View.QuitButton != null)
            {
                View.QuitButton.onClick.AddListener(OnQuitButtonClicked);
            }

            if (View.RoomListButtonText != null)
            {
                // Labels are set through LocalizationService._ with the source-language text as
                // the lookup key, so changing a key string here changes which translation is
                // found.
                View.RoomListButtonText.text = LocalizationService._("Salon Listesi");
            }
            if (View.PrivateChatButtonText != null)
            {
                View.PrivateChatButtonText.text = LocalizationService._("Özel Sohbet");
            }
            if (View.BuyButtonText != null)
            {
                View.BuyButtonText.text = LocalizationService._("Satın AL");
            }
            if (View.BreakButtonText != null)
            {
                View.BreakButtonText.text = LocalizationService._("Mola");
            }
            if (View.ScoreboardButtonText != null)
            {
                View.ScoreboardButtonText.text = LocalizationService._("Skor");
            }
            if (View.GameSettingsButtonText != null)
            {
                View.GameSettingsButtonText.text = LocalizationService._("Masa Ayarı");
            }
            if (View.QuitButtonText != null)
            {
                View.QuitButtonText.text = LocalizationService._("Masadan Ayrıl");
            }

            SmartFoxRoomVariablesUpdate.AddListener(OnSmartFoxRoomVariablesUpdate);
            SmartFoxRoomRemove.AddListener(OnSmartFoxRoomRemove);
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            CloseIngameChatPanel.AddListener(OnCloseIngameChatPanel);
            GameFinished.AddListener(OnGameFinished);
            PauseGame.AddListener(OnPauseGame);
            ScoreboardReady.AddListener(OnScoreboardReady);
            ScoreboardFailed.AddListener(OnScoreboardFailed);
            GameStarting.AddListener(OnGameStarting);
            GameStarted.AddListener(OnGameStarted);
            GameIdle.AddListener(OnGameIdle);
            IngameActiveSlotChanged.AddListener(OnIngameActiveSlotChanged);
            IngameCleanAutoPlayCount.AddListener(OnIngameCleanAutoPlayCount);

            // The flag is read before Reset, because Reset calls IngameModel.Reset. The value as
            // it stood at registration decides whether the starting view opens below.
            var openStartingView = IngameModel.OpenGameStartingView;
            Reset();

            OnGameIdle();

            // The turn time comes from the room's Timer setting and is written after both resets.
            // StartAutoPlayTimer reads it, and a value of 0 or less turns the countdown off.
            IngameModel.MaxPlayTimeSecs = GameRoomHelper.Settings(View.Room).Timer;

            InitGame.Dispatch();
            // GameStarting is dispatched here and heard by this mediator too. OnGameStarting then
            // removes any bots offer that Reset just showed.
            if (openStartingView)
            {
                ViewManagerService.Get<GameStartingView>();
                GameStarting.Dispatch();
            }

            // The radio view is fetched or created and pinned 290 units to the left, sharing the
            // screen with the table.
            var radioView = ViewManagerService.Get<RadioView>();
            radioView.Container.anchoredPosition = new Vector2(-290, 0);

            // The bottom seat is moved 70 units down from wherever it currently sits, not to a
            // fixed position.
            var playerBottomPosition = View.PlayerBottom.GetComponent<RectTransform>().anchoredPosition;
            View.PlayerBottom.GetComponent<RectTransform>().anchoredPosition = playerBottomPosition + new Vector2(0, -70);

            View.RoomListButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Brings the mediator and model back to the pre-game state. It stops the countdown, zeroes
        /// the timeout count, clears the pause flag and re-enables the break button, which a pause
        /// may have greyed out.
        /// </summary>
        void Reset()
        {
            KillAutoPlayTimer();
            OnIngameCleanAutoPlayCount();
            _amIPausedGame = false;
            if (View.BreakButton != null)
            {
                View.BreakButton.interactable = true;
                View.BreakButtonText.color = Color.white;
            }

            IngameModel.Reset();

            // The seats are rebuilt here, and UpdateInfo rebuilds them again after it refreshes
            // the labels.
            UpdatePositionAndSlotInfos();

            UpdateInfo();

            // Runs last, after the seats reflect the room, so the offer matches the current
            // occupancy.
            ShowPlayWithBotsView();
        }

        /// <summary>
        /// Only the room owner sees the bots offer, and only while a seat is free. For 2- or 4-seat
        /// rooms it is skipped when every seat has a user id. A 4-seat room with seat 3 empty still
        /// gets the offer. Rooms of any other size always get it.
        /// </summary>
        void ShowPlayWithBotsView()
        {
            if (!IngameModel.AmIOwner)
            {
                return;
            }

            if (RoomService.CurrentGame.MaxUsers == 2)
            {
                if (!string.IsNullOrEmpty(GameRoomHelper.Seat(RoomService.CurrentGame, 1).UserId) &&
                    !string.IsNullOrEmpty(GameRoomHelper.Seat(RoomService.CurrentGame, 2).UserId))
                {
                    return;
                }
            }
            
            if (RoomService.CurrentGame.MaxUsers == 4)
            {
                if (!string.IsNullOrEmpty(GameRoomHelper.Seat(RoomService.CurrentGame, 1).UserId) &&
                    !string.IsNullOrEmpty(GameRoomHelper.Seat(RoomService.CurrentGame, 2).UserId) &&
                    !string.IsNullOrEmpty(GameRoomHelper.Seat(RoomService.CurrentGame, 3).UserId) &&
                    !string.IsNullOrEmpty(GameRoomHelper.Seat(RoomService.CurrentGame, 4).UserId))
                {
                    return;
                }
            }

            ViewManagerService.Get<PlayWithBotsView>();
        }

        void OnGameStarting()
        {
            // Once a start is under way the bots offer no longer applies, so it is removed here
            // and again in OnGameStarted.
            ViewManagerService.Destroy<PlayWithBotsView>();
        }

        void OnGameStarted()
        {
            PlayAudio.Dispatch(Sounds.Instance.Start, 1f);

            ViewManagerService.Destroy<PlayWithBotsView>();

            // Analytics level start and end are keyed by the current room name. The end is also
            // logged in OnRemove while a current room remains.
            AnalyticsService.Router.LogLevelStart(RoomService.CurrentRoom.Name);
        }

        void OnGameFinished(ISFSObject data)
        {
            AnalyticsService.Router.LogLevelEnd(RoomService.CurrentRoom.Name);
        }

        void OnGameIdle()
        {
            // An idle game means no round is running, so the full Reset brings back the pre-game
            // layout and bots offer.
            Reset();
        }

        /// <summary>
        /// The old countdown is killed first, so no completion from the previous turn fires even
        /// when there is no current game.
        /// </summary>
        void OnIngameActiveSlotChanged(int slot, IngamePlayerPosition position)
        {
            KillAutoPlayTimer();

            var room = RoomService.CurrentGame;

            if(room == null)
            {
                return;
            }

            // Exactly one indicator, the one whose number equals slot, is marked active. Slots run
            // from 1 to MaxUsers and must all have registered indicators.
            for (var i = 1; i <= room.MaxUsers; i++)
            {
                var view = IngameModel.GetPlayerIndicator(i).GetComponent<IngamePlayerView>();
                view.Active = i == slot;
            }

            // The countdown runs for any seated turn, not only the local player's.
            // OnAutoPlayTimerComplete decides whether a timeout counts.
            if (position != IngamePlayerPosition.Watching)
            {
                StartAutoPlayTimer();
            }
        }

        void OnIngameCleanAutoPlayCount()
        {
            _autoPlayCount = 0;
        }

        /// <summary>
        /// Reacts only on the client that asked for the break. It greys out and disables the break
        /// button there until a later Reset enables it again. The flag is cleared so the next pause
        /// event doesn't disable it again.
        /// </summary>
        void OnPauseGame(bool status)
        {
            if (_amIPausedGame)
            {
                if (View.BreakButton != null)
                {
                    View.BreakButton.interactable = false;
                    View.BreakButtonText.color = Color.gray;
                }

                _amIPausedGame = false;
            }
        }

        void OnBreakButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);

            if (View.Dropdown != null)
            {
                View.Dropdown.SetActive(false);
            }

            // Spectators get a close-only alert. Players must confirm, and only the confirm button
            // sends the pause.
            if (IngameModel.AmISpectator)
            {
                ShowAlert.Dispatch(new AlertVO()
                {
                    Text = LocalizationService._("İzleyiciler bu özelliği kullanamaz"),
                    Buttons = new AlertButtonVO[]
                    {
                        new AlertButtonVO() { Color = AlertButtonVO.AlertButtonColor.Red, Text = LocalizationService._("Kapat") }
                    }
                });
            }
            else
            {
                ShowAlert.Dispatch(new AlertVO()
                {
                    Text = LocalizationService._("Mola almak istediğinize emin misiniz?"),
                    Buttons = new AlertButtonVO[]
                    {
                        new AlertButtonVO() { Color = AlertButtonVO.AlertButtonColor.Red, Text = LocalizationService._("Hayır") },
                        new AlertButtonVO()
                        {
                            Color = AlertButtonVO.AlertButtonColor.Green,
                            Text = LocalizationService._("Evet"),
                            OnClicked = () =>
                            {
                                // The flag is set before the request is sent, so it is already
                                // true when the pause signal comes back into OnPauseGame.
                                _amIPausedGame = true;
                                RoomService.PauseGame(true, View.Room);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The button stays disabled from the request until ScoreboardReady or ScoreboardFailed
        /// enables it again, so only one scoreboard request is pending at a time.
        /// </summary>
        void OnScoreboardButtonClicked()
        {
            if (View.ScoreboardButton != null)
            {
                View.ScoreboardButtonText.color = Color.gray;
                View.ScoreboardButton.interactable = false;
            }
            if (View.Dropdown != null)
            {
                View.Dropdown.SetActive(false);
            }

            ScoreboardPrepare.Dispatch();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Ready and failed both end the pending request and restore the button in the same way.
        /// </summary>
        void OnScoreboardReady()
        {
            if (View.ScoreboardButton == null)
            {
                return;
            }

            View.ScoreboardButtonText.color = Color.white;
            View.ScoreboardButton.interactable = true;
        }

        void OnScoreboardFailed()
        {
            if (View.ScoreboardButton == null)
            {
                return;
            }

            View.ScoreboardButtonText.color = Color.white;
            View.ScoreboardButton.interactable = true;
        }

        void OnGameSettingsButtonClicked()
        {
            if (View.Dropdown != null)
            {
                View.Dropdown.SetActive(false);
            }

            ShowGameSettingsView.Dispatch();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        void OnQuitButtonClicked()
        {
            if (View.Dropdown != null)
            {
                View.Dropdown.SetActive(false);
            }

            // Leaving doesn't close this screen directly. The resulting user-exit event for the
            // local user does, in OnSmartFoxUserExitRoom.
            RoomService.LeaveGame(View.Room);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Puts the shared room user list inside this screen's sliding container. SetParent with
        /// worldPositionStays false makes it take the container's local layout instead of keeping
        /// its old screen position. The call is skipped when the service is not injected yet.
        /// </summary>
        public override void OnEnabled()
        {
            if (ViewManagerService != null)
            {
                var roomUserListView = ViewManagerService.Get<RoomUserListView>();
                roomUserListView.GetComponent<RectTransform>().SetParent(View.RoomUserListContainer, false);
            }
        }

        void OnUserListCloseClicked()
        {
            View.RoomUserListContainer.gameObject.SetActive(!View.RoomUserListContainer.gameObject.activeSelf);
        }

        /// <summary>
        /// Rebuilds every seat view from the room's seat data, finds the local player's slot and
        /// assigns each view its user, bot flag and button action.
        /// </summary>
        void UpdatePositionAndSlotInfos()
        {
            if (View.Room.UserCount >= View.Room.MaxUsers)
            {
                ViewManagerService.Destroy<PlayWithBotsView>();
            }

            // Slot starts at 0 each time and is set only if a seat's user id matches the local
            // user's name. Indicators are cleared so the loop below can register them again.
            IngameModel.Slot = 0;
            IngameModel.ClearPlayerIndicators();

            var seats = new Dictionary<int, GameRoomSeatHelper>();
            for (int i = 1; i <= View.Room.MaxUsers; i++)
            {
                var seat = GameRoomHelper.Seat(View.Room, i);
                if(seat.UserId == SmartFoxService.Me.Name)
                {
                    IngameModel.Slot = i;
                }
                seats.Add(i, seat);
            }

            IngamePlayerView[] views = null;
            // A 2-seat table uses only the bottom and top views. The local fixed slot sits at the
            // bottom and CalculateSlot with offset 1 gives the seat across.
            if (View.Room.MaxUsers == 2)
            {
                View.PlayerLeft.gameObject.SetActive(false);
                View.PlayerRight.gameObject.SetActive(false);

                views = new[] { View.PlayerBottom, View.PlayerTop };

                View.PlayerBottom.Slot = IngameModel.SlotFixed;
                View.PlayerTop.Slot = IngameModel.CalculateSlot(1, IngameModel.SlotFixed, View.Room.MaxUsers);
            }
            else if (View.Room.MaxUsers == 4)
            {
                // A 4-seat table places offsets 1, 2 and 3 from the bottom slot in the order
                // right, top, left. Each Slot value must lie in 1..MaxUsers, or the seats lookup
                // below throws.
                views = new[] { View.PlayerBottom, View.PlayerRight, View.PlayerTop, View.PlayerLeft };

                View.PlayerBottom.Slot = IngameModel.SlotFixed;
                View.PlayerRight.Slot = IngameModel.CalculateSlot(1, IngameModel.SlotFixed, View.Room.MaxUsers);
                View.PlayerTop.Slot = IngameModel.CalculateSlot(2, IngameModel.SlotFixed, View.Room.MaxUsers);
                View.PlayerLeft.Slot = IngameModel.CalculateSlot(3, IngameModel.SlotFixed, View.Room.MaxUsers);
            }

            // Rooms that are neither 2 nor 4 seats get no seat views at all.
            if(views == null)
            {
                return;
            }

            // The "rl" room variable holds an SFS array of seat numbers. Entries that don't cast
            // to int are skipped, so a malformed entry never marks a bot.
            var bots = new int[0];
            if (View.Room.GetVariable("rl") != null)
            {
                var botSeats = new List<int>();
                foreach (object bot in (System.Collections.IEnumerable)View.Room.GetVariable("rl").GetSFSArrayValue())
                {
                    try
                    {
                        botSeats.Add((int)bot);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                bots = botSeats.ToArray();
            }

            foreach (var view in views)
            {
                view.gameObject.SetActive(true);
                // Indicators are registered by seat position. OnIngameActiveSlotChanged and the
                // countdown look them up again later.
                IngameModel.RegisterPlayerIndicator(view.Position, view.GetComponent<RectTransform>());

                var seat = seats[view.Slot];
                if (!string.IsNullOrEmpty(seat.UserId))
                {
                    // The live user from the client's user manager is used when known. Otherwise a
                    // user object is built from the seat data, so an absent occupant still shows.
                    var user = SmartFoxService.Client.UserManager.GetUserByName(seat.UserId);
                    if (user == null)
                    {
                        user = seat.GetAsUser();
                    }

                    view.User = user;
                    view.IsBot = false;
                }
                else
                {
                    view.User = null;
                    // An empty seat counts as a bot only if its number is in the "rl" list.
                    // Occupied seats are never bots.
                    view.IsBot = bots.Contains(view.Slot);
                }

                // First match wins: a user with Id 0 gets no button. Otherwise the owner, whose
                // local slot equals the owner slot, gets Invite on every seat, a spectator gets
                // Play, and anyone else gets none. For example, an owner in slot 2 sees Invite on
                // an empty seat.
                if(view.User != null && view.User.Id == 0)
                {
                    view.Action = IngamePlayerView.ButtonAction.None;
                }
                else if(GameRoomHelper.OwnerSlot(View.Room) == IngameModel.Slot)
                {
                    view.Action = IngamePlayerView.ButtonAction.Invite;
                }
                else if(IngameModel.AmISpectator)
                {
                    view.Action = IngamePlayerView.ButtonAction.Play;
                }
                else
                {
                    view.Action = IngamePlayerView.ButtonAction.None;
                }
                // The view redraws from User, IsBot and Action only when this signal fires, so it
                // is sent after all three are set.
                view.OnChangedSignal.Dispatch();
            }
        }

        void OnSmartFoxRoomRemove(Sfs2X.Entities.Room room, BaseEvent e)
        {
            // Removal events for other rooms are ignored. Only removal of this table's room closes
            // the screen.
            if (room != View.Room)
            {
                return;
            }

            if (View != null)
            {
                ViewManagerService.Destroy(View);
            }
        }

        void OnSmartFoxUserEnterRoom(Sfs2X.Entities.Room room, Sfs2X.Entities.User user, BaseEvent e)
        {
            if (room != View.Room)
            {
                return;
            }

            // Each arriving user gets a temporary entry, hidden until the picture load ends.
            // Finally runs on success and on failure alike, so the entry shows either way.
            var go = GameObject.Instantiate(View.NotificationUserItem);
            go.SetActive(false);
            go.GetComponent<RectTransform>().SetParent(View.NotificationContainer, false);
            // Tapping the entry opens a new profile view for the arriving user.
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                PlayAudio.Dispatch(Sounds.Instance.Click, 1f);

                ViewManagerService.Create<ProfileView>().User = user;
            });

            var comp = go.GetComponent<NotificationUserItemView>();
            ProfilePictureService.Load(user, true).Then(texture =>
            {
                // The load can finish after the entry or its picture is destroyed. Unity's null
                // check on destroyed objects makes these guards skip the write.
                if (go == null || comp == null || comp.ProfilePicture == null)
                {
                    return;
                }

                comp.ProfilePicture.texture = texture;
            }).Finally(() =>
            {
                if (go == null)
                {
                    return;
                }

                go.SetActive(true);
                // The entry stays visible for 5 s, then its layout minimum size shrinks to zero
                // over 0.2 s so the list closes up. Then it is destroyed unless something removed
                // it first.
                go.GetComponent<LayoutElement>().DOMinSize(Vector2.zero, 0.2f).SetDelay(5).OnComplete(() =>
                {
                    if (go == null)
                    {
                        return;
                    }

                    GameObject.Destroy(go);
                });
            });

            // A new occupant can change the seat data, so the labels and seats are refreshed.
            UpdateInfo();
        }

        void OnSmartFoxUserExitRoom(Sfs2X.Entities.Room room, Sfs2X.Entities.User user, BaseEvent e)
        {
            // Only this table counts: the local user leaving it closes this screen. For other users
            // only the info is refreshed and the starting countdown is dropped.
            if (room != View.Room)
            {
                return;
            }

            if (SmartFoxService.IsItMe(user))
            {
                if (View != null)
                {
                    ViewManagerService.Destroy(View);
                }
                return;
            }

            UpdateInfo();
            ViewManagerService.Destroy<GameStartingView>();
        }

        void OnSmartFoxRoomVariablesUpdate(Sfs2X.Entities.Room room, string[] keys, BaseEvent e)
        {
            // Rooms are matched by name here, and by reference in the remove, enter and exit
            // handlers. The changed keys are not checked: any update refreshes everything.
            if (room.Name != View.Room.Name)
            {
                return;
            }

            UpdateInfo();
        }

        /// <summary>
        /// Shows the table number, the bet from the Points setting and the pot from Canak. The two
        /// amounts are written in the short form from CasualNumberHelper.ToCasual. The seats are
        /// then rebuilt.
        /// </summary>
        void UpdateInfo()
        {
            View.NoText.text = GameRoomHelper.No(View.Room).ToString();
            View.BetText.text = CasualNumberHelper.ToCasual(GameRoomHelper.Settings(View.Room).Points);
            View.PotText.text = CasualNumberHelper.ToCasual(GameRoomHelper.Canak(View.Room));

            UpdatePositionAndSlotInfos();
        }

        void OnBuyButtonClicked()
        {
            ViewManagerService.Create<PurchaseView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        void OnDropdownButtonClicked()
        {
            // The dropdown toggles open and closed, and the menu actions below close it before
            // acting.
            if (View.Dropdown != null)
            {
                View.Dropdown.SetActive(!View.Dropdown.activeSelf);
            }

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        void OnCloseIngameChatPanel()
        {
            // Nothing happens when the panel is already hidden, so calling this from
            // OnOverlayButtonClicked with the chat closed does no harm.
            if (!View.ChatPanel.gameObject.activeSelf)
            {
                return;
            }

            if (View.ChatPanel == null)
            {
                if (View.Overlay != null)
                {
                    View.Overlay.gameObject.SetActive(false);
                }
            }
            else
            {
                // Kill without complete stops a running slide without firing its OnComplete, so an
                // opening slide can't finish after this close begins.
                View.ChatPanel.DOKill(false);

                // The panel slides back one width to the right over 0.5 s. Only when the slide
                // ends are the panel and overlay deactivated.
                View.ChatPanel.DOAnchorPosX(View.ChatPanel.sizeDelta.x, 0.5f)
                    .SetEase(Ease.OutBack)
                    .OnComplete(() =>
                    {
                        View.ChatPanel.gameObject.SetActive(false);
                        View.Overlay.gameObject.SetActive(false);
                    });
            }
        }

        /// <summary>
        /// One tap on the overlay closes both side panels. The user list always slides out, and the
        /// chat closes only if it is open.
        /// </summary>
        void OnOverlayButtonClicked()
        {
            View.RoomUserListContainer.DOKill(false);
            View.RoomUserListContainer.DOAnchorPosX(View.RoomUserListContainer.sizeDelta.x * -1, 0.5f)
                .SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    View.RoomUserListContainer.gameObject.SetActive(false);
                    View.Overlay.gameObject.SetActive(false);
                });

            OnCloseIngameChatPanel();
        }

        void OnRoomListButtonClicked()
        {
            // An active overlay means a panel is already open, so a second panel can't open over
            // it.
            if (View.Overlay.gameObject.activeSelf)
            {
                return;
            }

            View.RoomUserListContainer.gameObject.SetActive(true);
            View.Overlay.gameObject.SetActive(true);

            // One step above the overlay's sorting order draws the list over the overlay so it
            // gets taps first. The container and overlay both need Canvas components.
            View.RoomUserListContainer.GetComponent<Canvas>().sortingOrder = View.Overlay.GetComponent<Canvas>().sortingOrder + 1;

            View.RoomUserListContainer.DOKill(false);
            View.RoomUserListContainer.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        void OnRoomChatButtonClicked()
        {
            // The same single-panel rule as the user list. While the overlay is up, the chat
            // button does nothing.
            if (View.Overlay.gameObject.activeSelf)
            {
                return;
            }

            if (View.ChatPanel == null)
            {
                if (View.Overlay != null)
                {
                    View.Overlay.gameObject.SetActive(false);
                }
            }
            else
            {
                View.ChatPanel.gameObject.SetActive(true);
                View.Overlay.gameObject.SetActive(true);

                // The chat panel is raised one sorting step above the overlay so the overlay
                // doesn't block it.
                View.ChatPanel.GetComponent<Canvas>().sortingOrder = View.Overlay.GetComponent<Canvas>().sortingOrder + 1;

                View.ChatPanel.DOKill(false);
                View.ChatPanel.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack);

                PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            }
        }

        void KillAutoPlayTimer()
        {
            if (_autoPlayTimer == null)
            {
                return;
            }

            // Killing without completing means OnAutoPlayTimerComplete is not called. Clearing the
            // field makes any late completion call exit at its null guard.
            _autoPlayTimer.Kill(false);
            _autoPlayTimer = null;
        }

        void StartAutoPlayTimer()
        {
            KillAutoPlayTimer();

            // The previous turn's timer ring is hidden before anything else, even when the
            // countdown is turned off.
            if (IngameModel.PreviousPosition != IngamePlayerPosition.Watching)
            {
                IngameModel.GetPlayerIndicator(IngameModel.PreviousPosition).GetComponent<IngamePlayerView>().TimerContainer.SetActive(false);
            }

            // A turn time of 0 or less means no countdown: the new active seat shows no ring and
            // nothing auto-plays.
            if (IngameModel.MaxPlayTimeSecs <= 0)
            {
                return;
            }

            IngameModel.GetPlayerIndicator(IngameModel.ActivePosition).GetComponent<IngamePlayerView>().TimerContainer.SetActive(true);
            // The tween runs a value from 0 to 1 over MaxPlayTimeSecs. Each update is drawn as the
            // active seat's ring fill, which reaches 1 when time runs out.
            _autoPlayTimer = DOVirtual.Float(0, 1, IngameModel.MaxPlayTimeSecs, OnAutoPlayTimerUpdate).OnComplete(OnAutoPlayTimerComplete);
        }

        void OnAutoPlayTimerUpdate(float value)
        {
            IngameModel.GetPlayerIndicator(IngameModel.ActivePosition).GetComponent<IngamePlayerView>().Timer.fillAmount = value;
        }

        void OnAutoPlayTimerComplete()
        {
            // A killed countdown has a null field, so a completion that arrives after a kill is
            // ignored.
            if (_autoPlayTimer == null)
            {
                return;
            }

            KillAutoPlayTimer();

            // Only a timeout on the local player's own bottom seat counts. Timeouts of spectators
            // or on other seats just stop the countdown.
            if (!IngameModel.AmISpectator && IngameModel.ActivePosition == IngamePlayerPosition.Bottom)
            {
                _autoPlayCount++;
                // The count is checked after the increment, so the first two timeouts play
                // automatically and the third leaves the game. The alert passes 3 as both the
                // plural selector and the {0} argument, to match that limit.
                if (_autoPlayCount >= 3)
                {
                    RoomService.LeaveGame(View.Room);

                    ShowAlert.Dispatch(new AlertVO()
                    {
                        Text = LocalizationService._n("Art arda {0} kez oynamadığınız için oyundan çıkarıldınız.", "Art arda {0} kez oynamadığınız için oyundan çıkarıldınız.", 3, 3),
                        Buttons = new AlertButtonVO[]
                        {
                            new AlertButtonVO() { Color = AlertButtonVO.AlertButtonColor.Red, Text = LocalizationService._("Tamam") }
                        }
                    });
                }
                else
                {
                    // The first and second consecutive timeouts ask the game to play a move
                    // automatically.
                    IngameAutoPlay.Dispatch();
                }
            }
        }

        /// <summary>
        /// Tears the screen down in order. It stops the countdown, ends the game and closes its
        /// settings and child views, removes every listener from OnRegister, pops the breadcrumb
        /// and resets the model.
        /// </summary>
        public override void OnRemove()
        {
            KillAutoPlayTimer();

            DestroyGame.Dispatch();
            DestroyGameSettingsView.Dispatch();

            ViewManagerService.Destroy<GameStartingView>();
            ViewManagerService.Destroy<ScoreboardView>();
            ViewManagerService.Destroy<InviteView>();
            ViewManagerService.Destroy<GameFinishedView>();
            ViewManagerService.Destroy<PlayWithBotsView>();

            SmartFoxRoomVariablesUpdate.RemoveListener(OnSmartFoxRoomVariablesUpdate);
            SmartFoxRoomRemove.RemoveListener(OnSmartFoxRoomRemove);
            SmartFoxUserEnterRoom.RemoveListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.RemoveListener(OnSmartFoxUserExitRoom);
            CloseIngameChatPanel.RemoveListener(OnCloseIngameChatPanel);
            GameFinished.RemoveListener(OnGameFinished);
            PauseGame.RemoveListener(OnPauseGame);
            ScoreboardReady.RemoveListener(OnScoreboardReady);
            ScoreboardFailed.RemoveListener(OnScoreboardFailed);
            GameStarted.RemoveListener(OnGameStarted);
            GameStarting.RemoveListener(OnGameStarting);
            GameIdle.RemoveListener(OnGameIdle);
            IngameActiveSlotChanged.RemoveListener(OnIngameActiveSlotChanged);
            IngameCleanAutoPlayCount.RemoveListener(OnIngameCleanAutoPlayCount);

            BreadcrumbsService.Pop(View);

            IngameModel.Reset();

            // The level end is logged only while a current room is still known.
            if(RoomService.CurrentRoom != null)
            {
                AnalyticsService.Router.LogLevelEnd(RoomService.CurrentRoom.Name);
            }

            // The radio view is destroyed only when no RoomView is present. If a RoomView is still
            // there, the radio view stays.
            var roomView = ViewManagerService.Get<RoomView>(false);
            if(roomView == null)
            {
                ViewManagerService.Destroy<RadioView>();
            }
        }
    }
}
