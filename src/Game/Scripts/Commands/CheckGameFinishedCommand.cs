using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.Commands
{
	/// <summary>
	/// Handles the "$GF" push: keeps its params as the finished game's data and tells the table,
	/// which shows the result once its animations are done.
	/// </summary>
	internal class CheckGameFinishedCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public IIngameModel IngameModel { get; set; }
		[Inject]
		public GameFinishedReadySignal GameFinishedReady { get; set; }

		public override void Execute()
		{
			if (Command != SmartFoxExtensionCommands.GameFinished) return;

			IngameModel.GameFinishedData = Data;
			GameFinishedReady.Dispatch();
			Fail();
		}
	}
}
