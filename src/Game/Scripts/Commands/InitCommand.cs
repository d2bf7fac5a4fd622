/*
 * Performs app startup. It sets the frame rate and disables screen sleep, reads the current
 * language, registers analytics adapters and logs an init event, tracks two ad placements and
 * initialises lazy loading. It then sets up the canvas, the view manager's root and its layering
 * rules. It ends with the splash view, internet status monitoring and platform sign-in. Everything
 * before the RectTransform check runs unconditionally; if that check fails, the view manager is
 * left unconfigured and no splash view is created.
 */
using Assets.Core.AdService.Services.Interfaces;
using Assets.Core.AnalyticsService.Adapters;
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Core.InternetStatusService.Services.Interfaces;
using Assets.Core.LazyLoadingService.Services.Interfaces;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Commands
{
	internal class InitCommand : Command
	{
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public IAdService AdService { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public IAnalyticsService AnalyticsService { get; set; }
		[Inject]
		public ILazyLoadingService LazyLoadingService { get; set; }
		[Inject]
		public IInternetStatusService InternetStatusService { get; set; }

		public override void Execute()
		{
			// Requests 60 frames per second and keeps the screen from dimming while the app runs.
			Application.targetFrameRate = 60;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			this.LocalizationService.GetCurrentLanguage();

			// The adapters are registered before the first LogCustom call, which sends "AppInit"
			// through the service's router.
			AnalyticsService.AddAdapter<FabricAnswersAdapter>();
			AnalyticsService.AddAdapter<UnityAnalyticsAdapter>();
			AnalyticsService.AddAdapter<FacebookAnalyticsAdapter>();
			AnalyticsService.Router.LogCustom("AppInit");

			AdService.TrackPlacementState("rewardedVideo");
			AdService.TrackPlacementState("carkExtraRoll");

			LazyLoadingService.Init();

			// Each lookup takes the first matching component on the context view or its children,
			// so only the first Canvas, CanvasScaler and Image found are changed.
			var rectTransform = ContextView.GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
			ContextView.GetComponentInChildren<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			ContextView.GetComponentInChildren<Image>().enabled = true;

			if (rectTransform == null) return;
			ViewManagerService.SetRoot(rectTransform);

			// All six view types are marked always-on-top and LoadingView is locked before any
			// view is created, so the splash view is created with this layering already set.
			ViewManagerService.SetAlwaysOnTop<RadioView>();
			ViewManagerService.SetAlwaysOnTop<PrivateChatView>();
			ViewManagerService.SetAlwaysOnTop<InviteRequestView>();
			ViewManagerService.SetAlwaysOnTop<GalberelLoginView>();
			ViewManagerService.SetAlwaysOnTop<LoadingView>();
			ViewManagerService.SetAlwaysOnTop<AlertView>();

			ViewManagerService.Lock<LoadingView>();
			ViewManagerService.Create<SplashView>();
			InternetStatusService.InitService();

			// The sign-in callback ignores the result.
			Social.localUser.Authenticate((bool status) => { });
		}
	}
}
