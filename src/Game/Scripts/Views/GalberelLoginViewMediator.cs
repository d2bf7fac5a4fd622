/*
 * Mediator for the username/password login panel. It wires the close and login buttons and the
 * native edit boxes' return key, localizes the labels and starts the fade-in. A login press with
 * both fields filled dispatches GalberelLoginSignal with the entered text; an empty field shakes
 * the panel instead. The panel removes itself after the close button's fade-out or on a successful
 * LoginResultSignal.
 */
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using DG.Tweening;
using System;

namespace Assets.Game.Scripts.Views
{
    internal class GalberelLoginViewMediator : Mediator
    {
        #region Dependencies

        [Inject]
        public GalberelLoginView View { get; set; }
        [Inject]
        public GalberelLoginSignal GalberelLogin { get; set; }
        [Inject]
        public LoginResultSignal LoginResult { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        #endregion

        #region Overrides

        public override void OnRegister()
        {
            LoginResult.AddListener(OnLoginResult);

            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.LoginButton.onClick.AddListener(OnLoginButtonClicked);

            // Return in the username box moves focus to the password box. Return in the password
            // box submits exactly as the login button does.
            View.UsernameInputField.GetComponent<NativeEditBox>().returnPressed += FocusPassword;
            View.PasswordInputField.GetComponent<NativeEditBox>().returnPressed += OnLoginButtonClicked;

            View.TitleText.text = LocalizationService._("Üye Girişi");
            View.CloseButtonText.text = LocalizationService._("KAPAT");
            View.LoginButtonText.text = LocalizationService._("GİRİŞ");

            View.InitAnimation();
        }

        private void OnCloseButtonClicked()
        {
            View.CloseAnimation(() =>
            {
                ViewManagerService.Destroy(View);
            });

            // The click sound plays at once, while destruction waits for the 0.5-second fade-out
            // callback.
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnLoginButtonClicked()
        {
            // Both native boxes lose focus before validation, so this also happens on the
            // empty-field path.
            View.UsernameInputField.GetComponent<NativeEditBox>().SetFocus(false);
            View.PasswordInputField.GetComponent<NativeEditBox>().SetFocus(false);
            // Example: username "a" with an empty password fails this check. The panel shakes, and
            // no signal or click sound is sent.
            if (String.IsNullOrEmpty(View.UsernameInputField.text) || String.IsNullOrEmpty(View.PasswordInputField.text))
            {
                View.Shake();
                return;
            }

            GalberelLogin.Dispatch(new GalberelLoginRequestVO()
            {
                Username = View.UsernameInputField.text,
                Password = View.PasswordInputField.text
            });

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnLoginResult(bool status, LoginInfoVO info)
        {
            // A failed result leaves the panel open; only success destroys it.
            if (status)
            {
                ViewManagerService.Destroy(View);
            }
        }

        private void FocusPassword()
        {
            View.UsernameInputField.GetComponent<NativeEditBox>().SetFocus(false);
            // The password box gets focus 0.1 s after the username box loses it, not in the same
            // frame.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                View.PasswordInputField.GetComponent<NativeEditBox>().SetFocus(true);
            });
        }

        public override void OnRemove()
        {
            // Detaches from LoginResultSignal so that a later login result no longer calls into
            // this removed mediator.
            LoginResult.RemoveListener(OnLoginResult);
        }

        #endregion
    }
}
