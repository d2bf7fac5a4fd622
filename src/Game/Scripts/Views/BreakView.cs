/*
 * Shows a break overlay for a player who is using a break. PauseGameSignal drives the mediator:
 * false destroys the overlay and true runs Init again. Init shows the abort button when the break
 * belongs to the local player. For anyone else it runs a countdown from Timeout to 0 and destroys
 * the overlay when the countdown ends. Abort asks RoomService to end the pause and destroys the
 * overlay at once. The _timer tween is replaced on each Init and killed on removal.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.Views
{
    internal class BreakView : View
    {
        [HideInInspector]
        public User User;

        /// <summary>
        /// In seconds; it is both the countdown's start value and the tween's length.
        /// </summary>
        [HideInInspector]
        public int Timeout;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DetailsText;

        [Header("Timer")]
        public GameObject TimerContainer;
        public TextMeshProUGUI TimerText;

        [Header("Abort Button")]
        public Button AbortButton;
        public TextMeshProUGUI AbortButtonText;

        /// <summary>
        /// Defaults to true. When false, OnRegister leaves the abort button and the timer hidden
        /// until a PauseGame(true) signal arrives.
        /// </summary>
        [HideInInspector]
        public bool Status = true;
    }

    internal class BreakViewMediator : Mediator
    {
        [Inject]
        public BreakView View { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public PauseGameSignal PauseGame { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        private Tweener _timer;

        public override void OnRegister()
        {
            PauseGame.AddListener(OnPauseGame);
            // Both are hidden until Init decides which one applies.
            View.AbortButton.gameObject.SetActive(false);
            View.TimerContainer.SetActive(false);
            View.AbortButton.onClick.AddListener(OnAbortButtonClicked);
            View.TitleText.text = LocalizationService._("Mola");
            View.AbortButtonText.text = LocalizationService._("İptal");

            if (View.Status)
            {
                Init();
            }
        }

        private void OnPauseGame(bool status)
        {
            if (!status)
            {
                ViewManagerService.Destroy(View);
            }
            else
            {
                Init();
            }
        }

        private void Init()
        {
            // Guards against a view or label that is already gone when Init runs from a signal.
            if (View == null || View.TitleText == null)
            {
                return;
            }

            // With no user the view is destroyed.
            if (View.User == null)
            {
                // Reuses the unpause path, so the overlay is destroyed.
                OnPauseGame(false);
                return;
            }

            View.DetailsText.text = LocalizationService._("{0}\nMola Hakkını Kullanıyor...", UserHelper.ScreenName(View.User));

            // That's me
            if (SmartFoxService.IsItMe(View.User))
            {
                View.AbortButton.gameObject.SetActive(true);
                View.TimerContainer.SetActive(false);
            }
            else
            {
                View.AbortButton.gameObject.SetActive(false);
                // Kills any earlier countdown so that a repeated Init does not leave two tweens,
                // each of which would destroy the view.
                if (_timer != null)
                {
                    _timer.Kill();
                }

                // With Timeout 30, value moves from 30 to 0 over 30 s. Flooring shows 30 at the
                // start and 29 just after.
                _timer = DOVirtual.Float(View.Timeout, 0, View.Timeout, value =>
                {
                    if (View == null || View.TimerText == null)
                    {
                        return;
                    }

                    View.TimerText.text = Mathf.FloorToInt(value).ToString();
                }).OnComplete(() =>
                {
                    View.AbortButton.interactable = false;
                    ViewManagerService.Destroy(View);
                });

                View.TimerContainer.SetActive(true);
            }
        }

        private void OnAbortButtonClicked()
        {
            View.AbortButton.interactable = false;
            // The local player ends the break through the room service, and the overlay is
            // destroyed here without waiting for the signal.
            RoomService.PauseGame(false);
            ViewManagerService.Destroy(View);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        public override void OnRemove()
        {
            PauseGame.RemoveListener(OnPauseGame);

            // Stops the countdown if the view is removed early, so its callbacks no longer touch
            // the destroyed view.
            if (_timer != null)
            {
                _timer.Kill();
            }
        }
    }
}
