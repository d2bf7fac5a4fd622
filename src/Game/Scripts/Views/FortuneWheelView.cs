/*
 * Animates a fortune wheel popup and holds its UI references; there is no logic beyond the
 * animations. InitAnimations sets the start state: the reward panel sits one height below its
 * shown position and the extra-roll panel is hidden. It then fades the popup in and starts two
 * endless loops, an arrow bob and a light chase. Each remaining public method runs one tween, such
 * as sliding the reward panel, flying chips or toggling the extra-roll panel. The methods that
 * take a callback run it when their animation ends.
 */
using System;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class FortuneWheelView : View
    {
        public Button CloseButton;

        [Header("Wheel")]
        public RectTransform WheelContainer;
        public RectTransform Arrow;
        public RectTransform Indicator;
        public FortuneWheelViews.FortuneWheelWheelView Wheel;
        public Image[] Lights;

        [Header("Reward")]
        public RectTransform RewardContainer;
        public TextMeshProUGUI DailyBonusText;
        public TextMeshProUGUI WheelBonusText;
        public TextMeshProUGUI TotalBonusText;
        public Button CollectButton;
        public Toggle ShareToggle;
        public GameObject Chip;

        [Header("Extra Roll")]
        public RectTransform ExtraRollContainer;
        public Button YesButton;
        public Button NoButton;

        [Header("Localization")]
        public TextMeshProUGUI DailyBonusLabel;
        public TextMeshProUGUI WheelBonusLabel;
        public TextMeshProUGUI ShareText;
        public TextMeshProUGUI CollectButtonText;
        public TextMeshProUGUI ExtraRollTitleText;
        public TextMeshProUGUI ExtraRollDescriptionText;
        public TextMeshProUGUI ExtraRollYesButtonText;
        public TextMeshProUGUI ExtraRollNoButtonText;

        /// <summary>
        /// Sets the positions that ShowRewardContainer and HideRewardContainer animate between, so
        /// it should run first.
        /// </summary>
        public void InitAnimations()
        {
            // Moves the panel down by its own height; for example, a height of 400 gives y -400,
            // and y 0 is its shown position.
            RewardContainer.anchoredPosition = new Vector2(0, RewardContainer.sizeDelta.y * -1f);
            ExtraRollContainer.GetComponent<CanvasGroup>().alpha = 0;
            ExtraRollContainer.gameObject.SetActive(false);

            GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<CanvasGroup>().DOFade(1, 0.3f);

            // Loops without end, moving between the current position and (-50, -150) with 1 s per
            // leg.
            Arrow
                .DOAnchorPos(new Vector2(-50, -150), 1f)
                .SetEase(Ease.InOutSine)
                .SetLoops(-1, LoopType.Yoyo);

            // Each light is made transparent and then faded in, one after another, at 0.1 s each.
            // They then fade out in the same order. With 10 lights one cycle takes 2 s, and it
            // repeats forever.
            var sequence = DOTween.Sequence();
            foreach (var light in Lights)
            {
                // Hide
                var lightColor = light.color;
                lightColor.a = 0;
                light.color = lightColor;
                sequence.Append(light.DOFade(1, 0.1f));
            }

            foreach (var light in Lights)
            {
                sequence.Append(light.DOFade(0, 0.1f));
            }

            sequence.SetLoops(-1);
        }

        public void CloseAnimation(Action callback = null)
        {
            GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void ShowRewardContainer()
        {
            RewardContainer.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);
        }

        public void HideRewardContainer()
        {
            RewardContainer.DOAnchorPosY(RewardContainer.sizeDelta.y * -1f, 0.5f).SetEase(Ease.InBack);
        }

        public void GiveReward(Action callback = null)
        {
            const int duration = 1;
            const float delta = 0.05f;
            const int count = 30;

            // Creates 30 copies of the chip, each starting 0.05 s after the previous one. Each
            // flies for 1 s and is destroyed when its flight ends.
            for (var i = 0; i < count; i++)
            {
                var go = Instantiate(Chip);
                var rect = go.GetComponent<RectTransform>();
                go.GetComponent<RectTransform>().SetParent(Chip.GetComponent<RectTransform>().parent, false);
                go.GetComponent<RectTransform>().anchoredPosition = Chip.GetComponent<RectTransform>().anchoredPosition;

                // Fade
                go.GetComponent<Image>()
                    .DOFade(0f, duration * 0.4f)
                    .SetDelay(i * delta + duration * 0.6f);

                const int randomMax = 350;
                const int randomMin = 150;

                var start = rect.anchoredPosition;
                var end = new Vector2(-410, 625);
                // The control point sits straight above or below the start, by 150 to 349 units,
                // because the integer Range excludes its maximum. Range(0, 2) picks the sign.
                var controlPoint = new Vector2(
                    start.x, start.y + UnityEngine.Random.Range(randomMin, randomMax) * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1));

                DOVirtual.Float(0, 1, duration, time =>
                    {
                        rect.anchoredPosition = BezierCurve.Quadratic(time, start, end, controlPoint);
                    })
                    .SetDelay(i * delta)
                    .OnComplete(() => DestroyImmediate(go));
            }

            // The callback fires when the last chip lands: (30 - 1) × 0.05 + 1 = 2.45 s.
            DOVirtual.DelayedCall((count - 1) * delta + duration, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void ShowExtraRoll()
        {
            // Alpha is reset before activation, so the panel always fades in from 0.
            ExtraRollContainer.GetComponent<CanvasGroup>().alpha = 0;
            ExtraRollContainer.gameObject.SetActive(true);
            ExtraRollContainer.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        }

        public void HideExtraRoll()
        {
            // The panel is deactivated only after its fade-out completes.
            ExtraRollContainer.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
            {
                ExtraRollContainer.gameObject.SetActive(false);
            });
        }
    }
}
