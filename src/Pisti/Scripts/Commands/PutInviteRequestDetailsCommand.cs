using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities;
using UnityEngine;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Fills an invitation's settings container with the inviting table's settings.
	/// </summary>
	internal class PutInviteRequestDetailsCommand : Command
	{
		[Inject]
		public RectTransform Container { get; set; }
		[Inject]
		public Room Room { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			// Both are set before the view registers; its mediator then moves it into the
			// container.
			var view = ViewManagerService.Create<InviteRequestDetailsView>();
			view.Container = Container;
			view.Room = Room;
		}
	}
}
