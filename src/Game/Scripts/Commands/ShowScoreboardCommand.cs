/*
 * Opens the scoreboard view, but only while the room service reports a current game; otherwise the
 * command does nothing.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.Views;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Assets.Core.ViewManagerService.Services.Interfaces;

    class ShowScoreboardCommand : Command
	{
		#region Properties

		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
		{
			// A null CurrentGame ends the command before the view manager is asked for the
			// scoreboard view.
			if (RoomService.CurrentGame == null)
			{ return; }
            ViewManagerService.Get<ScoreboardView>();
		}

		#endregion
	}
}
