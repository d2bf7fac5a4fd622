using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.PrivateChatViews
{
    /// <summary>
    /// One conversation row in the private chat user list. Id is the partner's user name, set by
    /// the chat mediator when it creates the row.
    /// </summary>
    internal class PrivateChatUserItemView : View
    {
        [HideInInspector]
        public string Id;

        public Button Button;
        public Button CloseButton;
        public TextMeshProUGUI UsernameText;
        /// <summary>
        /// Shown while this row's conversation is the one open in the chat panel.
        /// </summary>
        public GameObject ActiveBackground;
        /// <summary>
        /// Pulses while the row has unread messages.
        /// </summary>
        public Image UnreadImage;

        private Tweener _tween;

        public void SetActive(bool active)
        {
            ActiveBackground.SetActive(active);
        }

        /// <summary>
        /// Starts an endless half-opacity pulse only if none is running. Stopping kills the pulse
        /// and fades back to full opacity over 0.2 seconds.
        /// </summary>
        public void UnreadAnimation(bool run)
        {
            if (run)
            {
                if (_tween == null)
                {
                    _tween = UnreadImage.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else if (_tween != null)
            {
                _tween.Kill(true);
                _tween = null;
                UnreadImage.DOFade(1.0f, 0.2f);
            }
        }
    }
}
