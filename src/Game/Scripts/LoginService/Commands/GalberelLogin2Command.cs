/*
 * Builds Galberel credentials without any network call, so the command needs no Retain. It reads a
 * JSON copy of the credentials from persistence and lets the injected request override it. It then
 * dispatches LoginResult. When the username or password is missing the result is a failure, with
 * an analytics event. Otherwise it is a success with the username as Id and SkipPHP set.
 */
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;
using System.Collections.Generic;
using Assets.Core.AnalyticsService.Services.Interfaces;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class GalberelLogin2Command : Command
	{
		[Inject]
		public GalberelLoginRequestVO RequestVO { get; set; }

		[Inject]
		public LoginStartSignal LoginStart { get; set; }

		[Inject]
		public LoginResultSignal LoginResult { get; set; }


		[Inject]
		public IPersistenceService PersistenceService { get; set; }

		[Inject]
		public IConfigLoaderService ConfigLoaderService { get; set; }

		[Inject]
		public IAnalyticsService AnalyticsService { get; set; }

		public override void Execute()
		{
			LoginStart.Dispatch(LoginType.GALBEREL);

			string cacheValue = null;
			// try to get cached data
			if (PersistenceService.HasKey("login_galberel" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty)))
			{
				cacheValue = PersistenceService.GetString("login_galberel" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty));

				if (string.IsNullOrEmpty(cacheValue))
				{
					cacheValue = null;
				}
			}

			// parse
			GalberelLoginRequestVO cachedData = null;
			// A parse exception leaves cachedData null, so a bad cache ends in the failure branch
			// below.
			try
			{
				cachedData = JsonUtility.FromJson<GalberelLoginRequestVO>(cacheValue);
			}
			catch (System.Exception)
			{
				cachedData = null;
			}
			// use provided credentials instead of cached ones
			if (!string.IsNullOrEmpty(RequestVO.Username) && !string.IsNullOrEmpty(RequestVO.Password))
			{
				cachedData = RequestVO;
			}

			// The analytics event records which of the two fields was missing.
			if (cachedData == null || string.IsNullOrEmpty(cachedData.Username) || string.IsNullOrEmpty(cachedData.Password))
			{
				// no usable cache
				AnalyticsService.Router.LogCustom($"{LoginType.GALBEREL}Login", new Dictionary<string, object> {
					{ "message", "username or password empty" },
					{ "isUsernameNull", cachedData == null || string.IsNullOrEmpty(cachedData.Username) },
					{ "isPasswordNull", cachedData == null || string.IsNullOrEmpty(cachedData.Password) },
				});
				LoginResult.Dispatch(false, new LoginInfoVO());
				return;
			}

			LoginInfoVO info = new LoginInfoVO
			{
				Type = LoginType.GALBEREL,
				Id = cachedData.Username,
				Username = cachedData.Username,
				Password = cachedData.Password,
				IsFacebook = false,
				IsGuest = false,
				SkipPHP = true
			};
			LoginResult.Dispatch(true, info);
		}
	}
}
