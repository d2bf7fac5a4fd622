/*
 * Runs startup from the splash screen: it loads the config, then connects to SmartFox, and on
 * success removes the splash and opens the login view. Any failure, of config or connection,
 * resets the SmartFox service and restarts from the config load after one second, with no limit on
 * attempts.
 */
using Assets.Core.InternetStatusService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;

namespace Assets.Game.Scripts.Views
{
    internal class SplashViewMediator : Mediator
    {
        [Inject]
        public SplashView View { get; set; }

        [Inject]
        public IInternetStatusService InternetStatusService { get; set; }

        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }

        [Inject]
        public SmartFoxConnectionResultSignal SmartFoxConnectionResult { get; set; }

        [Inject]
        public ISmartFoxService SmartfoxService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        public override void OnRegister()
        {
            View.InitAnimation();
            InternetStatusService.Check();
            Init();
        }

        private void Init()
        {
            ConfigLoaderService.Load().Then(OnConfigLoaded).Fail(OnConfigLoadFailed);
        }

        private void OnConfigLoadFailed(System.Exception exception)
        {
            Retry();
        }

        private void OnConfigLoaded(ConfigLoaderService.Services.VOs.ConfigVO config)
        {
            // The listener is added only after the config loads, right before connecting, so each
            // attempt holds one subscription.
            SmartFoxConnectionResult.AddListener(OnSmartFoxConnectionResult);
            SmartfoxService.Connect();
        }

        private void OnSmartFoxConnectionResult(bool success, float elapsedTime, Sfs2X.Core.BaseEvent e)
        {
            // Unsubscribing first stops retries from stacking listeners, since each successful
            // config load adds one.
            SmartFoxConnectionResult.RemoveListener(OnSmartFoxConnectionResult);

            if (success == false)
            {
                Retry();
                return;
            }

            InternetStatusService.Check();
            ViewManagerService.Destroy<SplashView>();

            DOVirtual.DelayedCall(0.2f, () =>
            {
                ViewManagerService.Create<LoginView>();
            });
        }

        private void Retry()
        {
            SmartfoxService.Reset();

            DOVirtual.DelayedCall(1f, Init);
        }

        public override void OnRemove()
        {
            // Drops the subscription if the view is removed while a connection attempt is pending.
            SmartFoxConnectionResult.RemoveListener(OnSmartFoxConnectionResult);
        }
    }
}
