/*
 * Shows the waiting panel before a round starts. The panel closes when GameStartedSignal arrives
 * or when the room's GameState variable is no longer Stopped or Finished. OnRegister clears the
 * model's OpenGameStartingView flag and closes at once if there is no current game. Otherwise it
 * schedules a start request from non-owner players after 2 seconds and runs a 40-second countdown.
 * Only the owner sees the start button. When the countdown ends the same handler runs, so the
 * owner's client starts the game and other clients just close the panel. OnRemove cancels both
 * tweens and detaches the signal listeners.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using static Assets.Game.Scripts.SmartFoxService.Services.SmartFoxExtensionCommands;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    /// <summary>
    /// These fields are assigned in the editor; the mediator fills the texts and toggles the
    /// containers and buttons.
    /// </summary>
    internal class GameStartingView : View
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI InfoText;

        [Header("Timer")]
        public GameObject TimerContainer;
        public RectTransform TimerBarMask;
        public Image TimerBar;

        [Header("Buttons")]
        public GameObject ButtonContainer;
        public Button StartNowButton;
        public Button QuitButton;

        [Header("Localization")]
        public TextMeshProUGUI StartNowButtonText;
        public TextMeshProUGUI QuitButtonText;
    }

    internal class GameStartingViewMediator : Mediator
    {
        [Inject]
        public GameStartingView View { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public IIngameModel IngameModel { get; set; }
        [Inject]
        public SmartFoxRoomVariablesUpdateSignal SmartFoxRoomVariablesUpdate { get; set; }
        [Inject]
        public GameStartedSignal GameStarted { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        // Private local properties
        private Tweener _timer;
        /// <summary>
        /// This delayed call sends the non-owner start request; OnRemove kills it if the panel
        /// closes within the 2 seconds.
        /// </summary>
        private Tween _startRequest;

        public override void OnRegister()
        {
            // The flag is cleared before the early return, so it is reset even when the panel
            // closes immediately.
            IngameModel.OpenGameStartingView = false;

            // Without a current game there is nothing to wait for. Returning here skips the
            // delayed request, the listeners and the countdown.
            if (RoomService.CurrentGame == null)
            {
                ViewManagerService.Destroy(View);

                return;
            }

            _startRequest = DOVirtual.DelayedCall(2, () => {
                // The owner and spectators send nothing here; the owner starts the game through
                // the button or the countdown.
                if (!IngameModel.AmIOwner && !IngameModel.AmISpectator)
                {
                    RoomService.StartGame(RoomService.CurrentGame);
                }
            });

            GameStarted.AddListener(OnGameStarted);
            SmartFoxRoomVariablesUpdate.AddListener(OnSmartFoxRoomVariablesUpdate);

            // The game may already be running when the panel opens; in that case this check closes
            // the panel right away.
            CheckGS();

            View.TitleText.text = LocalizationService._("Oyun Başlıyor");
            View.StartNowButtonText.text = LocalizationService._("Devam");
            View.QuitButtonText.text = LocalizationService._("Çıkış");

            View.QuitButton.onClick.AddListener(OnQuitButtonClicked);
            View.StartNowButton.onClick.AddListener(OnStartNowButtonClicked);
            View.ButtonContainer.SetActive(true);
            // Only the owner can start the game early, so only the owner sees the start button.
            View.StartNowButton.gameObject.SetActive(IngameModel.AmIOwner);
            View.QuitButton.gameObject.SetActive(true);
            View.InfoText.text = IngameModel.AmIOwner ? LocalizationService._("Oyun kısa bir süre içinde başlayacak") : LocalizationService._("Masa sahibinin oyunu başlatması bekleniyor");
            View.TimerContainer.SetActive(true);

            InitTimer(40);
        }

        /// <summary>
        /// This handler destroys by view type, while the button handlers destroy this View
        /// instance.
        /// </summary>
        private void OnGameStarted()
        {
            // When game started, destroying
            ViewManagerService.Destroy<GameStartingView>();
        }

        private void OnSmartFoxRoomVariablesUpdate(Room room, string[] keys, BaseEvent e)
        {
            // Updates for other rooms are ignored; the room is matched by name.
            if (RoomService.CurrentGame == null || room.Name != RoomService.CurrentGame.Name)
            {
                return;
            }

            CheckGS();
        }

        private void CheckGS()
        {
            if (RoomService.CurrentGame == null)
            {
                return;
            }

            // The room variable GameState holds an integer, which is cast to SmartFoxGameState.
            SmartFoxGameState gs = (SmartFoxGameState)RoomService.CurrentGame.GetVariable("GameState").GetIntValue();

            // If game has started, closing this view
            bool notInGame = gs == SmartFoxGameState.Stopped || gs == SmartFoxGameState.Finished;

            // Any state other than Stopped or Finished counts as a running game, so the panel is
            // no longer needed.
            if (!notInGame)
            {
                ViewManagerService.Destroy(View);
            }
        }

        private void OnQuitButtonClicked()
        {
            // Spectators close the panel without leaving the game; players leave it.
            if (!IngameModel.AmISpectator)
            {
                RoomService.LeaveGame();
            }

            ViewManagerService.Destroy(View);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnStartNowButtonClicked()
        {
            // For a non-owner, pressing this button only closes the panel and plays the click
            // sound.
            if (IngameModel.AmIOwner)
            {
                // Starting the game
                RoomService.StartGame(RoomService.CurrentGame);
            }

            ViewManagerService.Destroy(View);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void InitTimer(int seconds)
        {
            if (_timer != null)
            {
                _timer.Kill(false);
            }

            // Timer starts animating
            _timer = DOVirtual.Float(1, 0, seconds, delegate (float value) {
                Vector2 size = View.TimerBarMask.sizeDelta;
                size.x = value * 386;
                View.TimerBarMask.sizeDelta = size;
                View.TimerBar.color = Color.Lerp(Color.red, Color.green, value);
            }).OnComplete(delegate () {
                // When the countdown ends it acts like pressing the start button: the owner's
                // client starts the game, and every client closes the panel.
                OnStartNowButtonClicked();
            });
        }

        /// <summary>
        /// Stops the timer without its completion, drops a start request not yet sent and detaches
        /// both signal listeners so no callback reaches a removed view.
        /// </summary>
        public override void OnRemove()
        {
            if (_timer != null)
            {
                _timer.Kill(false);
            }

            if (_startRequest != null)
            {
                _startRequest.Kill();
            }

            SmartFoxRoomVariablesUpdate.RemoveListener(OnSmartFoxRoomVariablesUpdate);

            GameStarted.RemoveListener(OnGameStarted);
        }
    }
}
