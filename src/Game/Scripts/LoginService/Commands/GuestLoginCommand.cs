/*
 * Logs in as a guest through a web endpoint. Execute retains the command, picks the stored guest
 * id or a fixed default, and starts a coroutine. The coroutine posts the id and the game parameter
 * to the configured guest URL. The JSON reply decides the result, and each exit dispatches
 * LoginResult and calls Release.
 */
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections;
using UnityEngine;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class GuestLoginCommand : Command
	{
		[Inject]
		public LoginResultSignal LoginResult { get; set; }

		[Inject]
		public IPersistenceService PersistenceService { get; set; }

		[Inject]
		public IConfigLoaderService ConfigLoaderService { get; set; }

		[Inject]
		public IRoutineRunnerService RoutineRunnerService { get; set; }

		public override void Execute()
		{
			Retain();

			string id = "asd";
			if (PersistenceService.HasKey("login_guest" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty)))
			{
				id = PersistenceService.GetString("login_guest" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty));
				if (string.IsNullOrEmpty(id))
				{
					id = "asd";
				}
			}

			RoutineRunnerService.StartCoroutine(Login(id));
		}

		IEnumerator Login(string id = "asd")
		{
			// Applies the same default when Login is called with an empty id; the id from Execute
			// is never empty.
			if (string.IsNullOrEmpty(id))
			{
				id = "asd";
			}

			WWWForm form = new WWWForm();
			form.AddField("username", id);
			form.AddField("game", ConfigLoaderService.Config.galberel_login_param);

			WWW request = new WWW(ConfigLoaderService.Config.guest_login_url, form);

			yield return request;

			// An empty reply fails before any parsing.
			if (string.IsNullOrEmpty(request.text))
			{
				LoginResult.Dispatch(false, new LoginInfoVO());
				Release();
				yield break;
			}

			GuestLoginResultVO result;
			try
			{
				result = JsonUtility.FromJson<GuestLoginResultVO>(request.text);
			}
			catch (System.Exception)
			{
				result = null;
			}

			// Success needs a parsed reply, its success flag and a nickname. The server's
			// nickname, not the stored id, becomes Id and Username.
			if (result == null || !result.success || string.IsNullOrEmpty(result.nickname))
			{
				LoginResult.Dispatch(false, new LoginInfoVO());
				Release();
				yield break;
			}

			LoginInfoVO info = new LoginInfoVO
			{
				Type = LoginType.GUEST,
				Id = result.nickname,
				Username = result.nickname,
				Password = "abc",
				IsFacebook = false,
				IsGuest = true
			};

			LoginResult.Dispatch(true, info);
			Release();
		}
	}
}
