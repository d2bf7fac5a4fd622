/*
 * Signs in with Facebook, then confirms the sign-in with a web endpoint from the loaded config.
 * The SDK steps match the newer command: initialize if needed and request read permissions. Once
 * logged in, a coroutine posts the access token and game parameter to the endpoint. A reply that
 * is non-empty and free of errors ends in success with the Facebook user id; every other path
 * reports failure. No LoginStart signal is sent here.
 */
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class FacebookLoginCommand : Command
	{
		[Inject]
		public LoginResultSignal LoginResult { get; set; }

		[Inject]
		public IConfigLoaderService ConfigLoaderService { get; set; }

		[Inject]
		public IPersistenceService PersistenceService { get; set; }

		[Inject]
		public IRoutineRunnerService RoutineRunnerService { get; set; }

		public override void Execute()
		{
			// Retained because the SDK callbacks and the web request finish later. Each exit path
			// calls Release.
			Retain();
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
			// Checks the SDK's login state rather than the fields of result.
			if (FB.IsLoggedIn)
			{
				RoutineRunnerService.StartCoroutine(LoginToWeb());
			}
			else
			{
				Done();
			}
		}

		IEnumerator LoginToWeb()
		{
			WWWForm form = new WWWForm();
			form.AddField("accessToken", AccessToken.CurrentAccessToken.TokenString);
			form.AddField("game", ConfigLoaderService.Config.galberel_login_param);

			WWW request = new WWW(ConfigLoaderService.Config.facebook_login_url, form);

			yield return request;

			// An error status or an empty response body counts as a failed sign-in.
			if (!string.IsNullOrEmpty(request.error) || string.IsNullOrEmpty(request.text))
			{
				LoginResult.Dispatch(false, new LoginInfoVO());
				Release();
				yield break;
			}

			// The content of a successful response is not read; any non-empty body leads to
			// success with the user id.
			Done(AccessToken.CurrentAccessToken.UserId);
		}

		/// <summary>
		/// A failed init or login calls this with no id, so it reports failure.
		/// </summary>
		void Done(string id = null)
		{
			if (string.IsNullOrEmpty(id))
			{
				LoginResult.Dispatch(false, new LoginInfoVO());
				Release();
				return;
			}
			LoginInfoVO info = new LoginInfoVO
			{
				Type = LoginType.FACEBOOK,
				Id = id,
				IsFacebook = true,
				IsGuest = false
			};

			LoginResult.Dispatch(true, info);
			Release();
		}
	}
}
