/*
 * Sends an empty scoreboard request to the current game room, or does nothing when the player is
 * in no game.
 */
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Asks the current game room for its scoreboard; the reply is read by
	/// PistiScoreboardReceivedCommand.
	/// </summary>
	internal class ScoreboardPrepareCommand : Command
	{
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		public override void Execute()
		{
			// Outside a game there is no room to address, so no request goes out and neither
			// ScoreboardReady nor ScoreboardFailed fires.
			if (RoomService.CurrentGame == null) return;

			// Passing the room sends the request to that room's extension rather than the zone's.
			SmartFoxService.Send(new ExtensionRequest(PistiExtensionCommands.GetScoreboard, SFSObject.NewInstance(), RoomService.CurrentGame), SmartFoxQueueType.NONE);
		}
	}
}
