/*
 * Logs in as a guest without a network call. It reads the stored guest id from a key that gets
 * "_custom" appended under a custom config. When the id is missing or empty it uses a fixed
 * default. It always dispatches a successful LoginResult, with that id as Id and Username, a fixed
 * password and SkipPHP set. The command runs synchronously, so it needs no Retain.
 */
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class GuestLogin2Command : Command
	{
		[Inject]
		public LoginStartSignal LoginStart { get; set; }

		[Inject]
		public LoginResultSignal LoginResult { get; set; }

		[Inject]
		public IPersistenceService PersistenceService { get; set; }

		[Inject]
		public IConfigLoaderService ConfigLoaderService { get; set; }

		public override void Execute()
		{
			LoginStart.Dispatch(LoginType.GUEST);

			string id = "asd";
			if (PersistenceService.HasKey("login_guest" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty)))
			{
				id = PersistenceService.GetString("login_guest" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty));
				if (string.IsNullOrEmpty(id))
				{
					id = "asd";
				}
			}

			LoginInfoVO info = new LoginInfoVO
			{
				Type = LoginType.GUEST,
				Id = id,
				Username = id,
				Password = "abc",
				IsFacebook = false,
				IsGuest = true,
				SkipPHP = true
			};
			LoginResult.Dispatch(true, info);
		}
	}
}
