using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// After a lost connection, tears down every Pişti view; the main context returns to the
	/// splash screen.
	/// </summary>
	internal class SmartFoxConnectionLostCommand : Command
	{
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			ViewManagerService.DestroyAll();
		}
	}
}
