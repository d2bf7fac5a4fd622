/*
 * Turns the server's start-game response into GameStartedSignal. Any other response returns at
 * once without effect.
 */
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Runs for every server extension response; "$SG" means the game has started.
	/// </summary>
	internal class CheckGameStartCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public GameStartedSignal GameStarted { get; set; }

		public override void Execute()
		{
			if (this.Command != SmartFoxExtensionCommands.StartGame) return;

			GameStarted.Dispatch();
			// Fail marks the command as failed. If the commands for this response run in sequence,
			// that stops the rest once the start is handled.
			Fail();
		}
	}
}
