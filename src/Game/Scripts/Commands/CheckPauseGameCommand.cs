using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.Commands
{
	/// <summary>
	/// Handles the "$GP" push of the table: a pause opens the break view for the pausing user with
	/// the server's timeout; the end of a pause closes it.
	/// </summary>
	internal class CheckPauseGameCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public PauseGameSignal PauseGame { get; set; }

		public override void Execute()
		{
			if (Command != SmartFoxExtensionCommands.GamePauseOrPlay) return;

			// A pause of a table this client has left shows nothing.
			if (RoomService.CurrentGame == null)
			{
				Fail();
				return;
			}

			var paused = Data.GetBool("isPause");
			if (paused)
			{
				// An open break view takes the new user and timeout, and the signal below refreshes
				// it; a new one reads them when it registers.
				var name = Data.GetUtfString("userName");
				var view = ViewManagerService.Get<BreakView>(true);
				view.User = SmartFoxService.IsItMe(name) ? SmartFoxService.Me : SmartFoxService.Client.UserManager.GetUserByName(name);
				view.Timeout = Data.GetInt("t");
			}

			PauseGame.Dispatch(paused);
			Fail();
		}
	}
}
