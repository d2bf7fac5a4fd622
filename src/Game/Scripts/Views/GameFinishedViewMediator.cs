/*
 * Shows the end-of-game panel and counts down from 30 seconds. OnRegister sets the localized title
 * and button texts, dispatches PutGameFinishedDetails with the view's container and data, and
 * starts the countdown bar. Quit leaves the game and closes the panel. Accept may request a new
 * round, then closes the panel and dispatches GameIdle; it also runs when the countdown completes.
 * OnRemove kills the countdown without firing its completion, so an auto-accept never runs after
 * the panel is gone.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Core.ViewManagerService.Signals;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Views.RoomViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Entities;
using Sfs2X.Requests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class GameFinishedViewMediator : Mediator
    {
        [Inject]
        public GameFinishedView View { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public IIngameModel IngameModel { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public PutGameFinishedDetailsSignal PutGameFinishedDetails { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }
        [Inject]
        public GameIdleSignal GameIdle { get; set; }

        /// <summary>
        /// The countdown tween is kept so a new InitTimer can replace it and OnRemove can kill it.
        /// </summary>
        private Tweener _timer;

        public override void OnRegister()
        {
            View.QuitButton.onClick.AddListener(OnQuitButtonClicked);
            View.AcceptButton.onClick.AddListener(OnAcceptButtonClicked);
            View.TitleText.text = LocalizationService._("Oyun Sonlandı");
            View.QuitButtonText.text = LocalizationService._("Çık");
            View.AcceptButtonText.text = LocalizationService._("Devam");

            PutGameFinishedDetails.Dispatch(View.Container, View.Data);

            InitTimer(30);
        }

        private void OnQuitButtonClicked()
        {
            RoomService.LeaveGame();

            ViewManagerService.Destroy(View);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnAcceptButtonClicked()
        {
            // A new round is requested only by a non-spectator, and only when the current game is
            // full. With 4 of 4 seats taken it starts; with 3 of 4 seats, or with no current game,
            // the panel just closes.
            if (!IngameModel.AmISpectator && RoomService.CurrentGame != null && RoomService.CurrentGame.UserCount == RoomService.CurrentGame.MaxUsers)
            {
                RoomService.StartGame();
            }

            ViewManagerService.Destroy(View);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);

            GameIdle.Dispatch();
        }

        private void InitTimer(int seconds)
        {
            // The old tween is killed with complete=false, so its OnComplete cannot trigger a
            // second accept.
            if (_timer != null)
            {
                _timer.Kill(false);
            }

            // Timer starts animating
            _timer = DOVirtual.Float(1, 0, seconds, delegate (float value) {
                // The value runs from 1 down to 0 over the given seconds. The mask width is value
                // times 386, so it is 193 at 0.5. The colour moves from green at 1 to red at 0.
                Vector2 size = View.TimerBarMask.sizeDelta;
                size.x = value * 386;
                View.TimerBarMask.sizeDelta = size;
                View.TimerBar.color = Color.Lerp(Color.red, Color.green, value);
            }).OnComplete(delegate () {
                // Running out of time acts exactly like pressing Accept, including the click sound
                // and the GameIdle dispatch.
                OnAcceptButtonClicked();
            });
        }

        public override void OnRemove()
        {
            if (_timer != null)
            {
                _timer.Kill(false);
            }
        }
        
    }
}
