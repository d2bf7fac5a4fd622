/*
 * Makes the rewarded-video entry button follow ad availability. The mediator listens for ad status
 * changes and, for the rewardedVideo placement, turns the button's pulse and interactability on or
 * off together; a click opens the rewarded-video panel.
 */
using DG.Tweening;

namespace Assets.Game.Scripts.Views.RewardedVideoViews
{
    using StrangeIoC.scripts.strange.extensions.mediation.impl;
    using StrangeIoC.scripts.strange.extensions.injector;
    
    using Core.AdService.Signals;
    using Core.AudioService.Signals;
    using Core.ViewManagerService.Services.Interfaces;
    
    
    using Core.AdService.Services.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;


    internal class RewardedVideoButtonView : View
    {
        private Tweener _tween;
        
        public void Animate(bool run)
        {
            if (run)
            {
                // The null check keeps repeated calls with true from stacking a second pulse
                // tween.
                if (_tween == null)
                {
                    _tween = GetComponent<RectTransform>().DOScale(Vector3.one * 1.2f, 1f).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                if (_tween != null)
                {
                    // Kills the pulse and puts the scale back to one, so a disabled button does
                    // not stay enlarged.
                    _tween.Kill(true);
                    _tween = null;
                    GetComponent<RectTransform>().localScale = Vector3.one;
                }
            }
        }
    }
    
    internal class RewardedVideoButtonViewMediator : Mediator
    {
        [Inject] public RewardedVideoButtonView View { get; set; }
        
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public AdStatusChangedSignal AdStatusChanged { get; set; }
        [Inject] public IAdService AdService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }
        public override void OnRegister()
        {
            AdStatusChanged.AddListener(OnAdStatusChanged);
            // Applies the current availability at once, so the button is correct before any status
            // signal arrives.
            OnAdStatusChanged("rewardedVideo", AdService.IsAvailable("rewardedVideo"));
            View.GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            ViewManagerService.Create<RewardedVideoView>();
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnAdStatusChanged(string placementId, bool status)
        {
            // Status changes for other placements are ignored.
            if (placementId == "rewardedVideo")
            {
                View.Animate(status);
                View.GetComponent<Button>().interactable = status;
            }
        }

        public override void OnRemove()
        {
            // Unsubscribes so the signal does not call into this mediator after it is removed.
            AdStatusChanged.RemoveListener(OnAdStatusChanged);
        }
    }
}
