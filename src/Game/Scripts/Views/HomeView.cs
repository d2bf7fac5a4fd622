/*
 * Drives the home screen. It shows the local user's name, picture and points, builds one lobby
 * item per server room that has a matching prefab, and routes the screen's buttons to overlay
 * views or signals. OnRegister subscribes to the language, user-variable, room-list,
 * subscribe-failure and view-destroyed signals, and applies the current state of the first three
 * at once; OnRemove removes those subscriptions and the breadcrumb entry. Opening an overlay
 * disables the lobby container, and OnViewDestroyed enables it again when one of those six overlay
 * types closes. While the view is enabled, a coroutine requests the room list every 30 seconds.
 */
using Assets.Game.Scripts.Views.HomeViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.Core.ViewManagerService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Sfs2X.Entities;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using DG.Tweening;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.LocalizationService.Signals;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Enums;
using Assets.Game.Scripts.Views.LeaderboardViews;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.RoomViews;
using Assets.Core.AudioService.Signals;

namespace Assets.Game.Scripts.Views
{
    /// <summary>
    /// These editor-assigned references are read and wired by HomeViewMediator; this class holds no
    /// logic.
    /// </summary>
    internal class HomeView : View
    {
        public Button DisconnectButton;

        [Header("User Info")]
        public RectTransform UserInfoPanel;
        public RawImage ProfilePicture;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI PointsText;

        [Header("Top Right Buttons")]
        public RectTransform TopRightButtons;
        public Button FortuneWheelButton;
        public Button RewardedVideoButton;

        [Header("Lobbies")]
        public LobbyContainerView LobbyContainer;
        /// <summary>
        /// Prefabs are looked up by room name; a room with no matching prefab gets no lobby item.
        /// </summary>
        public LobbyItemPrefabsVO LobbyItemPrefabs;
        public Button PlayNowButton;

        [Header("Bottom Buttons")]
        public RectTransform BottomButtons;
        public Button FriendsButton;
        public Button BuyButton;
        public Button SettingsButton;
        public Button HelpButton;
        public Button ReportButton;
        public Button LeaderboardButton;

        [Header("Localization")]
        public TextMeshProUGUI PlayNowButtonText;
        public TextMeshProUGUI BuyButtonText;
    }

    internal class HomeViewMediator : Mediator
    {
        [Inject]
        public HomeView View { get; set; }
        [Inject]
        public IBreadcrumbsService BreadcrumbsService { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }
        [Inject]
        public SmartFoxUserVariablesUpdateSignal SmartFoxUserVariablesUpdate { get; set; }
        [Inject]
        public SmartFoxRoomsUpdatedSignal SmartFoxRoomsUpdated { get; set; }
        [Inject]
        public DisconnectSignal Disconnect { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public IChatService ChatService { get; set; }
        [Inject]
        public LanguageChangedSignal LanguageChanged { get; set; }
        [Inject]
        public PlayNowSignal PlayNow { get; set; }
        [Inject]
        public RoomSubscribeFailedSignal RoomSubscribeFailed { get; set; }
        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }
        [Inject]
        public IFortuneWheelService FortuneWheelService { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }
        [Inject]
        public ViewDestroyedSignal ViewDestroyed { get; set; }
        [Inject]
        public ContainerResizeHeightSignal ContainerResizeHeight { get; set; }
        [Inject]
        public ViewResizedForWebGLSignal ViewResizedForWebGL { get; set; }

        // Private local properties
        private Dictionary<string, LobbyItemView> _lobbies = new Dictionary<string, LobbyItemView>();
        /// <summary>
        /// This holds the currently running polling coroutine. It is replaced on every restart so
        /// that StopCoroutine targets the newest instance.
        /// </summary>
        private IEnumerator _requestRoomsRoutine;
        /// <summary>
        /// This holds the points value last shown, which is the start value for the next animated
        /// count.
        /// </summary>
        private int _previousPoints = 0;
        private Tweener _pointTweener;

        public override void OnRegister()
        {
            // The entry added here is popped in OnRemove.
            BreadcrumbsService.Add(View);

            LanguageChanged.AddListener(OnLanguageChanged);
            // Called once directly so the button labels match the current language before any
            // change event arrives.
            OnLanguageChanged(LocalizationService.GetCurrentLanguage());

            SmartFoxUserVariablesUpdate.AddListener(OnUserVariablesUpdate);
            // The first fill is not animated, so the points appear at their real value instead of
            // counting up from 0.
            UpdateInfo();

            SmartFoxRoomsUpdated.AddListener(OnSmartFoxRoomsUpdated);

            // Lobby items are built from the rooms already known, because the update signal may
            // not fire again soon.
            OnSmartFoxRoomsUpdated(RoomService.Rooms);

            RoomSubscribeFailed.AddListener(OnRoomSubscribeFailed);
            ViewDestroyed.AddListener(OnViewDestroyed);

            View.DisconnectButton.onClick.AddListener(OnDisconnectButtonClicked);
            View.SettingsButton.onClick.AddListener(OnSettingsButtonClicked);
            View.LeaderboardButton.onClick.AddListener(OnLeaderboardButtonClicked);
            View.FriendsButton.onClick.AddListener(OnFriendsButtonClicked);
            View.BuyButton.onClick.AddListener(OnBuyButtonClicked);
            View.ReportButton.onClick.AddListener(OnReportButtonClicked);
            View.PlayNowButton.onClick.AddListener(OnPlayNowButtonClicked);
            View.HelpButton.onClick.AddListener(OnHelpButtonClicked);

            // The fortune wheel view opens only if the service reports it as available when the
            // response arrives.
            FortuneWheelService.Ask(false).Then(OnFortuneWheelResponse);
        }

        private void OnViewDestroyed(MonoBehaviour view)
        {
            Type type = view.GetType();
            // These six types match the six buttons that disable the lobby container. Any other
            // view closing leaves the container's state as it is.
            if (type == typeof(HowToView)
                || type == typeof(LeaderboardView)
                || type == typeof(FriendsView)
                || type == typeof(ReportView)
                || type == typeof(SettingsView)
                || type == typeof(PurchaseView))
            {
                View.LobbyContainer.Interactable = true;
            }
        }

        private void OnFortuneWheelResponse(long time, float localTime, int bonus, bool extraRollUsed)
        {
            if (FortuneWheelService.IsAvailable)
            {
                ViewManagerService.Get<FortuneWheelView>(true);
            }
        }

        private void OnRoomSubscribeFailed()
        {
            // The loading view is removed, and an alert with the localized message and one red
            // close button is shown.
            ViewManagerService.Destroy<LoadingView>();
            ShowAlert.Dispatch(new AlertVO()
            {
                Text = LocalizationService._("Bu salon doludur. Lütfen başka bir salona giriş yapınız. İyi eğlenceler."),
                Buttons = new AlertButtonVO[]
                {
                    new AlertButtonVO()
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("KAPAT")
                    }
                }
            });
        }

        /// <summary>
        /// Requests the rooms, waits 30 seconds, then starts a fresh copy of itself and stores it
        /// in _requestRoomsRoutine, so stopping that field ends the chain. Enabled at 0 s, it
        /// requests at 0, 30, 60 s and so on until disabled.
        /// </summary>
        private IEnumerator RequestRoomsRoutine()
        {
            RoomService.RequestRooms();

            yield return new WaitForSeconds(30);

            _requestRoomsRoutine = RequestRoomsRoutine();

            this.StartCoroutine(_requestRoomsRoutine);
        }

        public override void OnEnabled()
        {
            // Close the panels already opened
            ViewManagerService.Destroy<RoomUserListView>();
            ViewManagerService.Destroy<InviteRequestView>();
            ViewManagerService.Destroy<PrivateChatView>();
            // Chats are cleared whenever the home screen becomes active again.
            ChatService.ClearChats();

            // Any chain still running is stopped first, so repeated enables never leave two
            // polling loops.
            if (_requestRoomsRoutine != null)
            {
                this.StopCoroutine(_requestRoomsRoutine);
            }

            _requestRoomsRoutine = RequestRoomsRoutine();

            this.StartCoroutine(_requestRoomsRoutine);
        }

        public override void OnDisabled()
        {
            if (_requestRoomsRoutine != null)
            {
                this.StopCoroutine(_requestRoomsRoutine);
            }

            // Cleared so the next OnEnabled starts a fresh chain.
            _requestRoomsRoutine = null;
        }

        private void OnLanguageChanged(SystemLanguage lang)
        {
            View.PlayNowButtonText.text = LocalizationService._("Hemen Oyna");
            View.BuyButtonText.text = LocalizationService._("Satın AL");
        }

        private void OnUserVariablesUpdate(User user, string[] keys, Sfs2X.Core.BaseEvent e)
        {
            // Variable updates for other users are ignored.
            if (!SmartFoxService.IsItMe(user))
            {
                return;
            }

            this.UpdateInfo(true);
        }

        private void UpdateInfo(bool animated = false)
        {
            // The picture loads asynchronously. The callback checks View and ProfilePicture
            // because they may be gone by the time the load resolves.
            ProfilePictureService.Load(SmartFoxService.Me).Then(delegate (Texture2D texture)
            {
                if (View != null && View.ProfilePicture != null)
                {
                    View.ProfilePicture.texture = texture;
                }
            });

            View.NameText.text = UserHelper.ScreenName(SmartFoxService.Me);

            if (animated)
            {
                if (_pointTweener != null)
                {
                    _pointTweener.Kill(false);
                }

                // Counts from the previously shown points to the current points over 2 seconds.
                // Each step stores the rounded value, so if a newer update kills this tween the
                // next one starts from what is on screen. For example, if it is killed showing 180
                // on the way from 100 to 300, the next count starts at 180.
                _pointTweener = DOVirtual.Float(_previousPoints, UserHelper.Points(SmartFoxService.Me), 2, delegate (float value) {
                    _previousPoints = Mathf.RoundToInt(value);
                    View.PointsText.text = Mathf.RoundToInt(value).ToString();
                }).OnComplete(delegate () {
                    // On completion the stored value is set to the exact current points, and the
                    // tween reference is released.
                    _previousPoints = UserHelper.Points(SmartFoxService.Me);
                    _pointTweener = null;
                });
            }
            else
            {
                _previousPoints = UserHelper.Points(SmartFoxService.Me);
                View.PointsText.text = UserHelper.Points(SmartFoxService.Me).ToString();
            }
        }

        private void OnSmartFoxRoomsUpdated(RoomVO[] lobbies)
        {
            foreach (RoomVO lobby in lobbies)
            {
                // The room named "lobby" never gets a lobby item.
                if (lobby.Name == "lobby")
                {
                    continue;
                }

                // Existing items are kept, and a name repeated within the same array is skipped
                // after its first entry is added.
                if (_lobbies.ContainsKey(lobby.Name))
                {
                    continue;
                }

                GameObject prefab = View.LobbyItemPrefabs.GetByName(lobby.Name);

                if (prefab == null)
                {
                    continue;
                }

                GameObject lobbyItemObject = GameObject.Instantiate(prefab);
                LobbyItemView lobbyItemView = lobbyItemObject.GetComponent<LobbyItemView>();

                lobbyItemView.VO = lobby;
                // Passing false keeps the prefab's local layout values instead of its world
                // position.
                lobbyItemObject.transform.SetParent(View.LobbyContainer.GetComponent<RectTransform>(), false);

                RectTransform rect = lobbyItemObject.GetComponent<RectTransform>();

                // The pivot and both anchors are set to (0.5, 0), the bottom centre of the parent
                // rect.
                Vector2 v = new Vector2(0.5f, 0);

                lobbyItemObject.GetComponent<RectTransform>().pivot = v;
                lobbyItemObject.GetComponent<RectTransform>().anchorMax = v;
                rect.anchorMin = v;

                _lobbies.Add(lobby.Name, lobbyItemView);
            }
        }

        private void OnDisconnectButtonClicked()
        {
            // The loading view is shown before the disconnect signal is dispatched.
            ViewManagerService.Get<LoadingView>(true);
            Disconnect.Dispatch();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnSettingsButtonClicked()
        {
            // The lobby container stays disabled while the overlay is open; OnViewDestroyed
            // enables it again.
            View.LobbyContainer.Interactable = false;
            ViewManagerService.Create<SettingsView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnLeaderboardButtonClicked()
        {
            View.LobbyContainer.Interactable = false;
            ViewManagerService.Create<LeaderboardView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnFriendsButtonClicked()
        {
            View.LobbyContainer.Interactable = false;
            ViewManagerService.Create<FriendsView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnBuyButtonClicked()
        {
            View.LobbyContainer.Interactable = false;
            ViewManagerService.Create<PurchaseView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnReportButtonClicked()
        {
            View.LobbyContainer.Interactable = false;
            ViewManagerService.Create<ReportView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnPlayNowButtonClicked()
        {
            // Play Now needs a selected lobby item; without one, nothing happens and no sound
            // plays.
            if (View.LobbyContainer.GetActive() == null)
            {
                return;
            }

            // The signal carries the selected lobby's room name.
            PlayNow.Dispatch(View.LobbyContainer.GetActive().VO.Name);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnHelpButtonClicked()
        {
            View.LobbyContainer.Interactable = false;
            ViewManagerService.Create<HowToView>();

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        public override void OnRemove()
        {
            // The points tween is killed without completion, so its callbacks do not write to the
            // view after removal.
            if (_pointTweener != null)
            {
                _pointTweener.Kill(false);
            }

            LanguageChanged.RemoveListener(OnLanguageChanged);

            SmartFoxUserVariablesUpdate.RemoveListener(OnUserVariablesUpdate);
            SmartFoxRoomsUpdated.RemoveListener(OnSmartFoxRoomsUpdated);

            RoomSubscribeFailed.RemoveListener(OnRoomSubscribeFailed);
            ViewDestroyed.RemoveListener(OnViewDestroyed);

            // This pops the breadcrumb entry added at the start of OnRegister.
            BreadcrumbsService.Pop(View);
        }
    }
}
