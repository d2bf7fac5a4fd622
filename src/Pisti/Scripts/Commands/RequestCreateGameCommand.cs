using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Opens the form for creating a table in the given salon.
	/// </summary>
	internal class RequestCreateGameCommand : Command
	{
		[Inject]
		public string RoomName { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			ViewManagerService.Create<CreateGameView>().RoomName = RoomName;
		}
	}
}
