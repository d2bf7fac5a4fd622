using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Opens the card table when the game screen comes up. Its mediator closes it again on
	/// DestroyGameSignal.
	/// </summary>
	internal class InitGameCommand : Command
	{
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			ViewManagerService.Create<IngameView>();
		}
	}
}
