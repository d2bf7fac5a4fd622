using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.Commands
{
	/// <summary>
	/// Handles the "$RSF" push that refuses a salon subscription (the salon is full); its params
	/// are not read.
	/// </summary>
	internal class CheckRoomSubscribeFailedCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public RoomSubscribeFailedSignal RoomSubscribeFailed { get; set; }

		public override void Execute()
		{
			if (Command != SmartFoxExtensionCommands.RoomSubscribeFailed) return;

			RoomSubscribeFailed.Dispatch();
			Fail();
		}
	}
}
