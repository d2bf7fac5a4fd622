/*
 * Drives the login screen. The three buttons either start guest or Facebook login through signals
 * or open the username/password panel. On register, the mediator reports a preset login as
 * successful at once or, if stored login info exists, shows the loading overlay and retries that
 * login. A successful login result arms a 20-second timer that any SmartFox reply cancels.
 * SmartFox success replaces this screen with the home view, while an error shows an alert. The
 * timer is the only state the handlers share.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Core;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Assets.Game.Scripts.LoginService.Services.VOs;
using UnityEngine;

namespace Assets.Game.Scripts.Views
{
    internal class LoginViewMediator : Mediator
    {
        /// <summary>
        /// This holds the pending SmartFox-login timeout. It is null when no timeout is armed or
        /// after a SmartFox reply has cleared it.
        /// </summary>
        private Tween _timer;

        #region Dependencies

        [Inject]
        public LoginView View { get; set; }
        [Inject]
        public GuestLoginSignal GuestLogin { get; set; }
        [Inject]
        public FacebookLoginSignal FacebookLogin { get; set; }
        [Inject]
        public LoginStartSignal LoginStart { get; set; }
        [Inject]
        public LoginResultSignal LoginResult { get; set; }
        [Inject]
        public SmartFoxLoginErrorSignal SmartFoxLoginError { get; set; }
        [Inject]
        public SmartFoxLoginResultSignal SmartFoxLoginResult { get; set; }
        [Inject]
        public ILoginService LoginService { get; set; }
        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }
        [Inject]
        public DisconnectSignal Disconnect { get; set; }

        #endregion

        #region Overrides

        public override void OnRegister()
        {
            // Listeners are attached before the login checks below, because those checks can
            // dispatch LoginResult synchronously.
            LoginStart.AddListener(OnLoginStart);
            LoginResult.AddListener(OnLoginResult);
            SmartFoxLoginError.AddListener(OnSmartFoxLoginError);
            SmartFoxLoginResult.AddListener(OnSmartFoxLoginResult);

            View.GuestLoginButton.onClick.AddListener(OnGuestLoginButtonClicked);
            View.FacebookLoginButton.onClick.AddListener(OnFacebookLoginButtonClicked);
            View.GalberelLoginButton.onClick.AddListener(OnGalberelLoginButtonClicked);

            View.GalberelLoginButtonText.text = LocalizationService._("Galberel Giriş");
            View.FacebookLoginButtonText.text = LocalizationService._("Facebook Giriş");
            View.GuestLoginButtonText.text = LocalizationService._("Misafir Giriş");

            //Init Animation
            View.InitAnimation();

            // A custom login skips the button flow and feeds its info straight into OnLoginResult,
            // which arms the timeout. Otherwise, stored info triggers an automatic retry behind
            // the loading overlay.
            if (LoginService.IsCustomLoginEnabled())
            {
                LoginResult.Dispatch(true, LoginService.GetCustomLoginInfo());
            }
            else if (LoginService.HasLoginInfo())
            {
                ViewManagerService.Get<LoadingView>(true);
                LoginService.TryLogin();
            }
        }

        private void OnSmartFoxLoginResult(User user, ISFSObject data, BaseEvent e)
        {
            // The first SmartFox reply to arrive cancels the timeout, so it cannot fire later.
            if (_timer != null)
            {
                _timer.Kill();
                _timer = null;
            }

            ViewManagerService.Destroy<LoadingView>();
            ViewManagerService.Destroy(View);
            ViewManagerService.Create<HomeView>();
        }

        private void OnSmartFoxLoginError(short code, string error, BaseEvent e)
        {
            if (_timer != null)
            {
                _timer.Kill();
                _timer = null;
            }

            // Unlike the success path, this keeps the login screen up. Only the overlay is removed
            // and a one-button alert is shown.
            ViewManagerService.Destroy<LoadingView>();

            ShowAlert.Dispatch(new AlertViews.AlertVO()
            {
                Text = LocalizationService._("Giriş yapılamadı.\nLütfen bilgilerinizi kontrol edip tekrar deneyiniz."),
                Buttons = new[]
                {
                    new AlertViews.AlertButtonVO()
                    {
                        Color = AlertViews.AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("KAPAT")
                    }
                }
            });
        }

        private void OnLoginStart(LoginType type)
        {
            // Every login type shows the same loading overlay.
            ViewManagerService.Get<LoadingView>(true);
        }

        private void OnLoginResult(bool status, LoginInfoVO info)
        {
            if (status)
            {
                // A second success re-arms the timeout: the old timer is killed and replaced, so
                // the 20 s count restarts from the latest result.
                if (_timer != null)
                {
                    _timer.Kill();
                }

                _timer = DOVirtual.DelayedCall(20f, SmartFoxLoginTimeout);
            }
            else
            {
                // On failure the overlay is removed, stored authentication data is cleared and no
                // timer is armed.
                ViewManagerService.Destroy<LoadingView>();
                LoginService.ClearAuthenticationData();
            }
        }

        /// <summary>
        /// This runs 20 s after a successful login result if no SmartFox reply has come. It keeps
        /// the overlay shown and dispatches DisconnectSignal.
        /// </summary>
        private void SmartFoxLoginTimeout()
        {
            ViewManagerService.Get<LoadingView>(true);
            Disconnect.Dispatch();
        }

        private void OnGuestLoginButtonClicked()
        {
            GuestLogin.Dispatch();
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnFacebookLoginButtonClicked()
        {
            FacebookLogin.Dispatch();
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnGalberelLoginButtonClicked()
        {
            ViewManagerService.Create<GalberelLoginView>();
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        public override void OnRemove()
        {
            // Killing the timer prevents a pending timeout from dispatching Disconnect after this
            // mediator is removed.
            if (_timer != null)
            {
                _timer.Kill();
            }
                
            LoginStart.RemoveListener(OnLoginStart);
            LoginResult.RemoveListener(OnLoginResult);
            SmartFoxLoginError.RemoveListener(OnSmartFoxLoginError);
            SmartFoxLoginResult.RemoveListener(OnSmartFoxLoginResult);
        }

        #endregion
    }
}
