/*
 * For a joined room that is neither a game nor the lobby, rebuilds the room view. Any existing
 * room view is destroyed, and a new one is created with the room service's record for that room
 * name; then the command fails.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.Views;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Sfs2X.Entities;
    using Assets.Core.ViewManagerService.Services.Interfaces;

    class SmartFoxJoinedRoomCommand : Command
	{
		#region Properties

		[Inject]
		public Room Room { get; set; }
		[Inject]
        public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
        {
            if (Room.IsGame || Room.Name == "lobby")
            { return; }
            // Create room view.
            ViewManagerService.Destroy<RoomView>();
            ViewManagerService.Create<RoomView>().Room = RoomService.GetRoom(Room.Name);
            Fail();
        }

		#endregion
	}
}
