/*
 * Shows the background shadow image unless the most recent breadcrumb view is a RoomView or
 * IngameView, in which case the shadow is hidden.
 */
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;

namespace Assets.Game.Scripts.Commands
{
	internal class ControlBackgroundShadowCommand : Command
	{
		[Inject]
		public int Count { get; set; }
		[Inject]
		public IBreadcrumbsService BreadcrumbsService { get; set; }
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView { get; set; }

		public override void Execute()
		{
			var lastView = BreadcrumbsService.GetLast();
			// With no breadcrumb recorded, the shadow keeps whatever state it already had.
			if (lastView == null) return;
			// Exact type comparison, so a subclass of RoomView or IngameView would still get the
			// shadow.
			var roomOrGameOnTop = lastView.GetType() == typeof (RoomView) || lastView.GetType() == typeof (IngameView);

			// The shadow comes from the Bootstrap component on the context root object.
			var shadow = ContextView.GetComponent<Bootstrap>().ShadowImage.gameObject;
			if (shadow != null) shadow.SetActive(!roomOrGameOnTop);
		}
	}
}
