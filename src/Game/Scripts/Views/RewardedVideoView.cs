/*
 * Shows a rewarded-video offer and plays its reward effect. The mediator fetches the reward amount
 * into the view, fades the view in and pulses the watch button; pressing watch shows an ad for the
 * placement. A finished ad plays a sound, collects the reward on the server, logs analytics and
 * flies fifteen chip copies toward a fixed point. After the reward, or after an ad that did not
 * finish, the panel closes itself only when no further ad is available for that placement;
 * otherwise it stays open for another watch.
 */
using Assets.Game.Scripts.Utils;
using DG.Tweening;

namespace Assets.Game.Scripts.Views
{
    using StrangeIoC.scripts.strange.extensions.mediation.impl;
    using StrangeIoC.scripts.strange.extensions.injector;
    
    using Core.AdService.Services.Interfaces;
    using Core.AnalyticsService.Services.Interfaces;
    using Core.AudioService.Signals;
    using Core.LocalizationService.Services.Interfaces;
    using Core.ViewManagerService.Services.Interfaces;
    using SmartFoxService.Services.Interfaces;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Random = UnityEngine.Random;

    internal class RewardedVideoView : View
    {
        public RectTransform Container;
        
        public Button CloseButton;
        public Button WatchButton;

        public TextMeshProUGUI RewardText;
        
        public GameObject Chip;

        [Header("Localization")] 
        public TextMeshProUGUI TextBefore;
        public TextMeshProUGUI TextAfter;

        public void Animate()
        {
            GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            
            // Pulses the watch button between normal and 1.2 times its size, one second each way;
            // a loop count of -1 gives no end.
            WatchButton.GetComponent<RectTransform>().DOScale(Vector3.one * 1.2f, 1f).SetLoops(-1, LoopType.Yoyo);
        }

        public void CloseAnimation(Action callback = null)
        {
            // Without a CanvasGroup there is nothing to fade, so the callback runs at once.
            if (GetComponent<CanvasGroup>() == null)
            {
                callback?.Invoke();
                return;
            }
            GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => { callback?.Invoke(); });
        }

        /// <summary>
        /// Launches 15 chips, each 0.05 s after the previous one and each flying for 0.7 s. The
        /// last one starts at 0.7 s and lands at 1.4 s; only its completion calls the callback,
        /// since it finishes last.
        /// </summary>
        public void GiveReward(Action callback = null)
        {
            var time = .7f;
            var delay = .05f;
            var count = 15;

            // A working copy of Chip serves as the template for the flying chips and is destroyed
            // right after the loop.
            var chip = Instantiate(Chip);
            for (var i = 0; i < count; i++)
            {
                var index = i;
                var go = Instantiate(chip);
                var rect = go.GetComponent<RectTransform>();
                // The copy is first parented under Chip with its local values kept, then moved
                // under Chip's parent keeping its world placement, so it ends up as a sibling of
                // Chip.
                rect.SetParent(Chip.GetComponent<RectTransform>(), false);
                rect.SetParent(Chip.GetComponent<RectTransform>().parent, true);
                
                // Fades each chip over the last 20% of its flight: chip i starts fading at i*0.05
                // + 0.56 s and is fully clear 0.14 s later, as it lands.
                go.GetComponent<Image>().DOFade(0f, time * 0.2f).SetDelay(i * delay + time * .8f).SetEase(Ease.InQuad);

                Vector2 start = rect.anchoredPosition;
                Vector2 end = new Vector2(-520, 200);
                // The control point sits straight above or below the start by a random 150 to 349
                // units, so the chips spread out on curved paths.
                Vector2 controlPoint = new Vector2(start.x, start.y + Random.Range(150, 350) * (Random.Range(0, 2) == 0 ? -1 : 1));
                
                DOVirtual.Float(0f, 1f, time, (float t) =>
                {
                    rect.anchoredPosition = BezierCurve.Quadratic(t, start, end, controlPoint);
                })
                .SetDelay(i * delay).OnComplete(() =>
                {
                    DestroyImmediate(go);

                    if (index == count - 1)
                    {
                        callback?.Invoke();
                    }
                });
            }
            
            DestroyImmediate(chip);
        }
        
    }
    
    internal class RewardedVideoViewMediator : Mediator
    {
        [Inject] public RewardedVideoView View { get; set; }
        
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public IAdService AdService { get; set; }
        [Inject] public IRewardedVideoSmartFoxService RewardedVideoSmartFoxService { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }
        [Inject] public IAnalyticsService AnalyticsService { get; set; }

        /// <summary>
        /// Same placement name as the button mediator uses, so ad display and availability checks
        /// refer to one placement.
        /// </summary>
        private const string PlacementId = "rewardedVideo";

        public override void OnRegister()
        {
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.WatchButton.onClick.AddListener(OnWatchButtonClicked);

            // The reward amount appears only when the server answers; until then RewardText keeps
            // whatever it held.
            RewardedVideoSmartFoxService.Ask(false).Then((int reward) =>
            {
                View.RewardText.text = reward.ToString();
            });

            View.TextBefore.text = LocalizationService._("_RewardedVideo_Text_Before");
            View.TextAfter.text = LocalizationService._("_RewardedVideo_Text_After");

            View.Animate();
        }

        private void OnWatchButtonClicked()
        {
            AdService.ShowRewardedAd(PlacementId).Then(OnVideoEnded);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnVideoEnded(Core.AdService.Services.Enums.RewardedAdResult result)
        {
            if (result == Core.AdService.Services.Enums.RewardedAdResult.Finished)
            {
                PlayAudio.Dispatch(Sounds.Instance.Reward);
                RewardedVideoSmartFoxService.Collect();
                View.GiveReward(() =>
                {
                    // After a reward the panel stays open while another ad is available, so the
                    // user can watch again.
                    if (!AdService.IsAvailable(PlacementId))
                    {
                        OnCloseButtonClicked();
                    }
                });
                
                AnalyticsService.Router.LogCustom("RewardedVideo");
            }
            else
            {
                AnalyticsService.Router.LogCustom("RewardedVideoFailed");
                if (!AdService.IsAvailable(PlacementId))
                {
                    OnCloseButtonClicked();
                }
            }
        }

        private void OnCloseButtonClicked()
        {
            View.CloseAnimation(() =>
            {
                ViewManagerService.Destroy(View);
            });
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        public override void OnRemove()
        {
            
        }
    }
}
