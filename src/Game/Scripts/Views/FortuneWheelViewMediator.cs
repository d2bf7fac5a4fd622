/*
 * Runs the fortune wheel popup. On registration it wires the view's buttons and wheel signals,
 * shows the loading view and asks the service for the wheel state. If the wheel is available it
 * requests a roll, whose index and reward are handed to the wheel so the player can spin it. After
 * the spin, the reward panel shows the daily, wheel and total amounts, and collecting may lead to
 * an offer of one extra roll that plays a rewarded ad. Three flags shared by the handlers,
 * _wheelTurned, _rewardCollected and _extraRollUsed, limit collection to once per roll and decide
 * whether the extra-roll offer appears.
 */
using UnityEngine;
using Assets.Core.AdService.Services.Enums;
using Assets.Core.AdService.Services.Interfaces;
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views
{
    internal class FortuneWheelViewMediator : Mediator
    {
        /// <summary>
        /// Ad placement id used both for the availability check and for showing the rewarded ad, so
        /// both calls always refer to the same placement.
        /// </summary>
        private const string PlacementId = "carkExtraRoll";
        private bool _wheelTurned;
        private bool _rewardCollected;
        /// <summary>
        /// Starts true so that no extra-roll offer can be made until OnResponse stores the value
        /// reported with the wheel state.
        /// </summary>
        private bool _extraRollUsed = true;

        [Inject]
        public FortuneWheelView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public IFortuneWheelService FortuneWheelService { get; set; }

        [Inject]
        public IAdService AdService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public IAnalyticsService AnalyticsService { get; set; }

        public override void OnRegister()
        {
            View.InitAnimations();
            View.RewardContainer.anchoredPosition = new Vector2(0.0f, -170f);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.CollectButton.onClick.AddListener(OnCollectButtonClicked);
            View.Wheel.OnInteracted.AddListener(OnInteracted);
            View.Wheel.OnTurnStarted.AddListener(OnTurnStarted);
            View.Wheel.OnTurnEnded.AddListener(OnTurnEnded);
            View.YesButton.onClick.AddListener(() => OnExtraRollButton(true));
            View.NoButton.onClick.AddListener(() => OnExtraRollButton(false));
            // The loading view stays up until OnRolled or OnCloseButtonClicked destroys it.
            ViewManagerService.Get<LoadingView>();
            FortuneWheelService.Ask().Then(OnResponse);
            View.DailyBonusLabel.text = LocalizationService._("GÜNLÜK BONUS");
            View.WheelBonusLabel.text = LocalizationService._("ÇARK BONUSU");
            View.ShareText.text = LocalizationService._("Arkadaşlarınla Paylaş");
            View.CollectButtonText.text = LocalizationService._("BONUSU AL");
            View.ExtraRollTitleText.text = LocalizationService._("Extra Çevirme");
            View.ExtraRollDescriptionText.text = LocalizationService._("Ücretsiz tekrar çevirmek ister misiniz?");
            View.ExtraRollYesButtonText.text = LocalizationService._("Evet");
            View.ExtraRollNoButtonText.text = LocalizationService._("Hayır");
        }

        private void OnResponse(long time, float localTime, int bonus, bool extraRollUsed)
        {
            // When the wheel is not available the popup closes at once and no roll is requested.
            if (!FortuneWheelService.IsAvailable)
            {
                OnCloseButtonClicked();
                return;
            }

            _extraRollUsed = extraRollUsed;
            // The result is fetched before the player spins, and OnRolled hands it to the wheel.
            FortuneWheelService.Roll().Then(OnRolled);
        }

        private void OnRolled(int index, int reward)
        {
            // Setting Index above -1 is what lets the wheel accept a press, so a spin cannot start
            // before this point.
            View.Wheel.Index = index;
            View.Wheel.Reward = reward;
            ViewManagerService.Destroy<LoadingView>();
        }

        private void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy<LoadingView>();
            // The view is destroyed only from the close animation's completion callback.
            View.CloseAnimation(() => ViewManagerService.Destroy(View));
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnCollectButtonClicked()
        {
            // Ignores presses before the wheel has turned or after this roll's reward was taken.
            if (!_wheelTurned || _rewardCollected)
                return;
            CollectReward();
            // GiveReward is given ShowExtraRoll as its callback, so the extra-roll check comes
            // after the reward step.
            View.GiveReward(ShowExtraRoll);
            PlayAudio.Dispatch(Sounds.Instance.Reward, 1f);
        }

        private void OnInteracted()
        {
            // The wheel counts as turned as soon as it is pressed, so closing during the spin
            // still lets OnRemove collect the reward.
            _wheelTurned = true;
            View.Arrow.gameObject.SetActive(false);
            FortuneWheelService.Use();
        }

        private void OnTurnStarted()
        {
            PlayAudio.Dispatch(Sounds.Instance.FortuneWheel, 1f);
        }

        private void OnTurnEnded()
        {
            _wheelTurned = true;
            // The three amounts are read from the service, not from the reward value stored on the
            // wheel.
            View.DailyBonusText.text = FortuneWheelService.DailyReward.ToString();
            View.WheelBonusText.text = FortuneWheelService.Reward.ToString();
            View.TotalBonusText.text = FortuneWheelService.TotalReward.ToString();
            View.ShowRewardContainer();
        }

        private void CollectReward()
        {
            if (!_wheelTurned || _rewardCollected)
                return;
            _rewardCollected = true;
            FortuneWheelService.Collect();
        }

        private void ShowExtraRoll()
        {
            // Closes instead of offering when the extra roll is already used or no ad is available
            // for the placement.
            if (_extraRollUsed || !AdService.IsAvailable(PlacementId))
            {
                OnCloseButtonClicked();
                return;
            }
            View.ShowExtraRoll();
        }

        private void OnExtraRollButton(bool accepted)
        {
            if (accepted)
            {
                // The flag is set before the ad plays, so the offer cannot appear again even if
                // the ad does not finish.
                _extraRollUsed = true;
                FortuneWheelService.ExtraRollUsed();
                FortuneWheelService.Ask(true);
                AdService.ShowRewardedAd(PlacementId).Then(OnVideoWatched);
                PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            }
            else
            {
                OnCloseButtonClicked();
            }
        }

        private void OnVideoWatched(RewardedAdResult result)
        {
            // Only a finished ad resets the flags and requests a new roll; any other result is
            // logged and closes the popup.
            if (result == RewardedAdResult.Finished)
            {
                // Clearing both flags lets the new roll be spun and collected through the same
                // guards as the first.
                _wheelTurned = false;
                _rewardCollected = false;
                View.HideExtraRoll();
                View.HideRewardContainer();
                ViewManagerService.Get<LoadingView>();
                FortuneWheelService.Roll(true).Then(OnRolled);
                AnalyticsService.Router.LogCustom("FortuneWheelVideo");
            }
            else
            {
                AnalyticsService.Router.LogCustom("FortuneWheelVideoFailed");
                OnCloseButtonClicked();
            }
        }

        /// <summary>
        /// Collects any uncollected reward when the mediator is removed; CollectReward's guard does
        /// nothing if the player never spun or already collected.
        /// </summary>
        public override void OnRemove() => CollectReward();
    }
}
