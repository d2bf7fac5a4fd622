using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Shows the current table's settings, opening the view if it is not open yet.
	/// </summary>
	internal class ShowGameSettingsCommand : Command
	{
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			ViewManagerService.Get<GameSettingsView>(true);
		}
	}
}
