/*
 * Login panel with username and password fields that fades in and out through its CanvasGroup and
 * shakes its container when input is rejected. Each field carries a NativeEditBox whose native
 * rectangle is re-synced from the field's RectTransform after the fade-in and on every frame of a
 * shake, so the native control follows the moving UI. The mediator calls InitAnimation on
 * register, CloseAnimation before destruction and Shake on an empty field.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using DG.Tweening;
using System;

namespace Assets.Game.Scripts.Views
{
    internal class GalberelLoginView : View
    {
        public RectTransform Container;
        public InputField UsernameInputField;
        public InputField PasswordInputField;
        public Button LoginButton;
        public Button CloseButton;

        [Header("Localization")]
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI CloseButtonText;
        public TextMeshProUGUI LoginButtonText;

        public void InitAnimation()
        {
            // Alpha is forced to 0 first, so the fade starts from invisible whatever alpha the
            // prefab was saved with.
            GetComponent<CanvasGroup>().alpha = 0f;
            GetComponent<CanvasGroup>().DOFade(1f, 0.5f).OnComplete(() =>
            {
                // The native rectangles are synced once, after the 0.5-second fade completes.
                UsernameInputField.GetComponent<NativeEditBox>().SetRectNative(UsernameInputField.GetComponent<RectTransform>());
                PasswordInputField.GetComponent<NativeEditBox>().SetRectNative(PasswordInputField.GetComponent<RectTransform>());
            });
        }

        public void CloseAnimation(Action callback = null)
        {
            GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void Shake()
        {
            // DOKill(true) completes any running shake first, which snaps the container back to
            // its resting anchor. A repeated tap therefore restarts the shake instead of stacking
            // offsets.
            Container.DOKill(true);
            Container.DOShakeAnchorPos(0.5f, vibrato: 10, strength: 100, randomness: 90)
                .OnUpdate(() =>
                {
                    // This runs on every update of the shake, so the native edit boxes track the
                    // container's offset frame by frame.
                    UsernameInputField.GetComponent<NativeEditBox>().SetRectNative(UsernameInputField.GetComponent<RectTransform>());
                    PasswordInputField.GetComponent<NativeEditBox>().SetRectNative(PasswordInputField.GetComponent<RectTransform>());
                });
        }
    }
}
