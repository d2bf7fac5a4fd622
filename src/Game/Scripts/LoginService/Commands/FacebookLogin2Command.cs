/*
 * Signs in with the Facebook SDK and reports the result without contacting any login server.
 * Execute announces the start, initializes the SDK if needed, then asks for read permissions.
 * Errors and cancellations are logged to analytics. Done decides the outcome and dispatches
 * LoginResult with the access token string as Id and SkipPHP set.
 */
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Facebook.Unity;
using System.Collections.Generic;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class FacebookLogin2Command : Command
	{
		[Inject]
		public LoginStartSignal LoginStart { get; set; }

		[Inject]
		public LoginResultSignal LoginResult { get; set; }

		[Inject]
		public IPersistenceService PersistenceService { get; set; }

		[Inject]
		public IAnalyticsService AnalyticsService { get; set; }

		public override void Execute()
		{
			// Keeps the command alive across the SDK callbacks. Every path ends in Done, which
			// calls Release.
			Retain();
			LoginStart.Dispatch(LoginType.FACEBOOK);

			// Init completes asynchronously, so login continues from InitCallback.
			if (!FB.IsInitialized)
			{
				FB.Init(InitCallback);
			}
			else
			{
				FB.ActivateApp();
				Login();
			}
		}

		void InitCallback()
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
				Login();
			}
			else
			{
				AnalyticsService.Router.LogCustom($"{LoginType.FACEBOOK}Login", new Dictionary<string, object> { { "message", "not initialized" } });
				Done();
			}
		}

		void Login()
		{
			List<string> permissions = new List<string>()
			{
				"public_profile",
				"email",
				"user_friends"
			};
			FB.LogInWithReadPermissions(permissions, AuthCallback);
		}

		void AuthCallback(ILoginResult result)
		{
			if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
			{
				AnalyticsService.Router.LogCustom($"{LoginType.FACEBOOK}Login", new Dictionary<string, object>
				{
					{ "message", !string.IsNullOrEmpty(result.Error) ? result.Error : "cancelled" },
					{ "cancelled", result.Cancelled }
				});
			}
			Done();
		}

		void Done()
		{
			// Success depends only on whether the SDK holds a current access token, not on the
			// result passed to AuthCallback.
			if (AccessToken.CurrentAccessToken == null)
			{
				LoginResult.Dispatch(false, new LoginInfoVO());
				Release();
				return;
			}
			LoginInfoVO info = new LoginInfoVO
			{
				Type = LoginType.FACEBOOK,
				Id = AccessToken.CurrentAccessToken.TokenString,
				IsFacebook = true,
				IsGuest = false,
				SkipPHP = true
			};

			LoginResult.Dispatch(true, info);
			Release();
		}
	}
}
