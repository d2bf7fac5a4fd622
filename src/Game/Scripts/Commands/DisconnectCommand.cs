/*
 * Logs the player out and then drops the SmartFox connection. Local authentication data is cleared
 * first. A one-shot listener for the logout result is attached before logout is requested, so the
 * result cannot be missed. The command stays retained until that listener disconnects the client.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.LoginService.Services;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;

namespace Assets.Game.Scripts.Commands
{
	internal class DisconnectCommand : Command
	{
		[Inject]
		public ILoginService LoginService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public SmartFoxLogoutResultSignal SmartFoxLogoutResult { get; set; }

		public override void Execute()
		{
			Retain();
			this.LoginService.ClearAuthenticationData(false, LoginType.NONE);
			// AddOnce detaches the listener after its first call, so a later logout result does
			// not disconnect again.
			SmartFoxLogoutResult.AddOnce(OnLogout);
			this.SmartFoxService.Logout();
		}

		private void OnLogout(BaseEvent e)
		{
			// The client is disconnected whatever the logout event reports.
			this.SmartFoxService.Client.Disconnect();
			Release();
		}
	}
}
