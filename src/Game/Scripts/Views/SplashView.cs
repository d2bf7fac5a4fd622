/*
 * Holds the splash logo and its entry animation.
 */
using DG.Tweening;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class SplashView : View
    {
        public Image Logo;

        public void InitAnimation()
        {
            // Starts the logo 500 units below its anchor and slides it up in half a second;
            // OutBack overshoots before settling.
            Logo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -500);
            Logo.GetComponent<RectTransform>().DOAnchorPosY(0, .5f).SetEase(Ease.OutBack);
        }
    }
}
