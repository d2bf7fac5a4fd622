/*
 * Fades the attached Image between full and half opacity in an endless yoyo loop while animation
 * is on, and fades it back to full opacity when stopped.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.PrivateChatViews
{
    internal class PrivateChatButtonView : View
    {
        private Tweener _tween;

        /// <summary>
        /// Only one looping tween runs at a time: a repeated Animate(true) is ignored, and
        /// Animate(false) does nothing when no tween is running.
        /// </summary>
        public void Animate(bool run)
        {
            var image = GetComponent<Image>();
            if (run)
            {
                if (_tween == null && image != null)
                {
                    _tween = image.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                if (_tween != null)
                {
                    _tween.Kill(true);
                    _tween = null;
                    if (image != null)
                    {
                        image.DOFade(1.0f, 0.2f);
                    }
                }
            }
        }
    }
}
