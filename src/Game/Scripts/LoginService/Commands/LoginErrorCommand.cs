/*
 * Handles a SmartFox login error by clearing stored authentication data for the login type
 * recorded in LoginService.Info.
 */
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class LoginErrorCommand : Command
	{
		[Inject]
		public short Code { get; set; }

		[Inject]
		public string Message { get; set; }

		[Inject]
		public BaseEvent Event { get; set; }

		[Inject]
		public ILoginService LoginService { get; set; }

		public override void Execute()
		{
			LoginService.ClearAuthenticationData(true, LoginService.Info.Type);
		}
	}
}
