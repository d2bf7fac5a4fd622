/*
 * Holds the leaderboard panel's references for its Top 25 and Friends tabs and animates the panel
 * in and out. The panel fades and slides together over half a second between y -400 and 0, with an
 * overshooting ease.
 */
using System;
using DG.Tweening;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    class LeaderboardView : View
    {
        public RectTransform Container;
        public GameObject ListItemPrefab;
        public Button Overlay;
        public Button CloseButton;

        [Header("Top 25")]
        public RectTransform Top25Container;
        public Button Top25Button;
        public ScrollRect Top25Scroller;

        [Header("Friends")]
        public RectTransform FriendsContainer;
        public Button FriendsButton;
        public ScrollRect FriendsScroller;

        [Header("Localization")]
        public TextMeshProUGUI FriendsButtonText;
        public TextMeshProUGUI Top25ButtonText;

        public void AnimateIn()
        {
            GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<CanvasGroup>().DOFade(1, 0.5f);

            Container.anchoredPosition = new Vector2(0, -400);
            Container.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// The callback runs when the slide finishes, not the fade; null is allowed.
        /// </summary>
        public void AnimateOut(Action callback = null)
        {
            GetComponent<CanvasGroup>().DOFade(0, 0.5f);

            Container.DOAnchorPosY(-400, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                if (callback != null) callback();
            });
        }

        /// <summary>
        /// Sets the hidden state at once, without tweens, matching where AnimateIn starts.
        /// </summary>
        public void Hide()
        {
            GetComponent<CanvasGroup>().alpha = 0;
            Container.anchoredPosition = new Vector2(0, -400);
        }
    }
}
