using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Fills the finished view's container with the winner banner of the "$GF" data.
	/// </summary>
	internal class PutGameFinishedDetailsCommand : Command
	{
		[Inject]
		public RectTransform Container { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			// Both are set before the view registers; its mediator then moves it into the
			// container.
			var view = ViewManagerService.Create<GameFinishedDetailsView>();
			view.Container = Container;
			view.Data = Data;
		}
	}
}
