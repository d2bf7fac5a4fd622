/*
 * Shakes the button around z in an endless loop when Animate(true) is called, and stops it and
 * restores zero rotation on Animate(false); the stored tween makes a repeated call with the same
 * flag do nothing.
 */
using DG.Tweening;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

namespace Assets.Game.Scripts.Views.FortuneWheelViews
{
    internal class FortuneWheelButtonView : View
    {
        public GameObject TimerContainer;
        public TextMeshProUGUI TimerText;
        private Tweener _shake;

        public void Animate(bool run)
        {
            if (run)
            {
                if (_shake != null)
                    return;
                _shake = GetComponent<RectTransform>().DOShakeRotation(0.5f, new Vector3(0.0f, 0.0f, 30f), 1).SetLoops(-1);
            }
            else
            {
                if (_shake == null)
                    return;
                // Kill(true) completes the tween before killing it, and the rotation is then reset
                // explicitly.
                _shake.Kill(true);
                _shake = null;
                GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }
}
