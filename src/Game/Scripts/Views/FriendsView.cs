/*
 * Holds the friends popup's UI references and animates it: AnimateIn fades the canvas group from 0
 * to 1 while sliding the container up from y = -400 over half a second, AnimateOut reverses both,
 * and Hide sets the hidden starting state at once.
 */
using System;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views
{
    internal class FriendsView : View
    {
        public RectTransform Container;
        public GameObject ListItemPrefab;
        public Button Overlay;
        public Button CloseButton;
        public ScrollRect Scroller;
        public Button InviteButton;

        [Header("Localization")]
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI InviteButtonText;
        public TextMeshProUGUI WinText;

        public void AnimateIn()
        {
            GetComponent<CanvasGroup>().alpha = 0.0f;
            GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
            Container.anchoredPosition = new Vector2(0.0f, -400f);
            Container.DOAnchorPosY(0.0f, 0.5f).SetEase(Ease.OutBack);
        }

        public void AnimateOut(Action callback = null)
        {
            GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f);
            // The optional callback runs when the slide completes, so a caller can destroy the
            // view once it is off-screen.
            Container.DOAnchorPosY(-400f, 0.5f).SetEase(Ease.OutBack).OnComplete((() =>
            {
                if (callback == null)
                    return;
                callback();
            }));
        }

        public void Hide()
        {
            GetComponent<CanvasGroup>().alpha = 0.0f;
            Container.anchoredPosition = new Vector2(0.0f, -400f);
        }
    }
}
