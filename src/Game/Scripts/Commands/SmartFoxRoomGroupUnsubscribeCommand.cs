/*
 * On a room group unsubscription, has the room service leave the room named by the group id,
 * mirroring the subscribe command.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;

    class SmartFoxRoomGroupUnsubscribeCommand : Command
	{
		#region Properties

		[Inject]
		public string GroupId { get; set; }
		[Inject]
        public IRoomService RoomService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
		{
            // The group id goes to LeaveRoom unchanged; the SmartFox service is not called here.
            RoomService.LeaveRoom(GroupId);
		}

		#endregion
	}
}
