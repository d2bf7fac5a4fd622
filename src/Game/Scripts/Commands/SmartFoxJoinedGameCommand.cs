/*
 * When the joined room is a game room, replaces the loading view with an in-game view bound to
 * that room and then fails the command. Other rooms pass through untouched.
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

    class SmartFoxJoinedGameCommand : Command
	{
		#region Properties

		[Inject]
		public Room Room { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
        public IViewManagerService ViewManagerService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
		{
            if (!Room.IsGame)
            { return; }
            // Create game view.
            ViewManagerService.Destroy<LoadingView>();
            ViewManagerService.Create<IngameView>().Room = Room;
            // Fail stops any commands sequenced after this one. This happens only for game rooms,
            // since other rooms return above.
            Fail();
		}

		#endregion
	}
}
