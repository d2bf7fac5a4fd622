/*
 * Keeps the fortune wheel entry button in step with the service's availability. It asks for the
 * current state on registration and also listens to the time-updated signal, and every update sets
 * the timer's visibility and text, the shake animation and the button's interactable state from
 * IsAvailable. While the wheel is unavailable a repeating one-second delayed call refreshes the
 * countdown; it is killed when the wheel becomes available or the mediator is removed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Core.AudioService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views.FortuneWheelViews
{
    internal class FortuneWheelButtonViewMediator : Mediator
    {
        private Tween _timer;

        [Inject]
        public FortuneWheelButtonView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public IFortuneWheelService FortuneWheelService { get; set; }

        [Inject]
        public FortuneWheelTimeUpdatedSignal FortuneWheelTimeUpdated { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            View.TimerContainer.SetActive(true);
            // Placeholder text shown until the first update writes the service's TimeLeft.
            View.TimerText.text = "08:00:00";
            FortuneWheelTimeUpdated.AddListener(OnUpdated);
            FortuneWheelService.Ask().Then(OnUpdated);
            if (View.GetComponent<Button>() != null)
                View.GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// Adapts the response signature to the parameterless refresh; the payload is ignored and
        /// every value is read back from the service.
        /// </summary>
        private void OnUpdated(long time, float localTime, int bonus, bool extraRollUsed) => OnUpdated();

        private void OnUpdated()
        {
            // At most one looping timer exists: it is created only while unavailable with none
            // running, and killed as soon as the wheel becomes available.
            if (!FortuneWheelService.IsAvailable && _timer == null)
                _timer = DOVirtual.DelayedCall(1f, OnUpdated).SetLoops(-1);
            if (FortuneWheelService.IsAvailable && _timer != null)
            {
                _timer.Kill();
                _timer = null;
            }
            View.TimerContainer.SetActive(!FortuneWheelService.IsAvailable);
            View.TimerText.text = FortuneWheelService.TimeLeft;
            View.Animate(FortuneWheelService.IsAvailable);
            if (View.GetComponent<Button>() != null)
                View.GetComponent<Button>().interactable = FortuneWheelService.IsAvailable;
        }

        private void OnClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            if (!FortuneWheelService.IsAvailable)
            {
                // A click while unavailable only refreshes the display instead of opening the
                // wheel.
                OnUpdated();
            }
            else
            {
                ViewManagerService.Create<FortuneWheelView>();
            }
        }

        public override void OnRemove()
        {
            if (_timer != null)
                _timer.Kill();
            // The listener is removed here so the signal no longer calls into this mediator after
            // removal.
            FortuneWheelTimeUpdated.RemoveListener(OnUpdated);
            if (View.GetComponent<Button>() != null)
                View.GetComponent<Button>().onClick.RemoveListener(OnClicked);
        }
    }
}
