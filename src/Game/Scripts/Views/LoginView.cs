/*
 * Login screen with a logo, a container of three login buttons and their labels. InitAnimation
 * slides the logo up from the anchor origin and slides the button container in from the left, each
 * returning to its designed position.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Game.Scripts.Views
{
    internal class LoginView : View
    {
        public Image Logo;
        public RectTransform ButtonContainer;
        public Button FacebookLoginButton;
        public Button GalberelLoginButton;
        public Button GuestLoginButton;

        [Header("Localization")]
        public TextMeshProUGUI FacebookLoginButtonText;
        public TextMeshProUGUI GalberelLoginButtonText;
        public TextMeshProUGUI GuestLoginButtonText;

        public void InitAnimation()
        {
            //logo
            var pos = Logo.GetComponent<RectTransform>().anchoredPosition;
            // The designed position is read before the snap to zero, and only Y is tweened back.
            // Example: a logo designed at y 300 starts at y 0 and rises to 300 over 0.5 s after a
            // 0.2 s delay, overshooting slightly with OutBack.
            Logo.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            Logo.GetComponent<RectTransform>().DOAnchorPosY(pos.y, 0.5f)
                .SetEase(Ease.OutBack)
                .SetDelay(0.2f);

            //buttons
            pos = ButtonContainer.anchoredPosition;
            // The buttons start at x -800 while keeping their designed y, then return to their
            // designed x with the same timing and ease as the logo.
            ButtonContainer.anchoredPosition = new Vector2(-800f, pos.y);
            ButtonContainer.DOAnchorPosX(pos.x, 0.5f)
                .SetEase(Ease.OutBack)
                .SetDelay(0.2f);

        }
    }
}
