using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;

namespace Assets.Pisti.Scripts.Commands
{
	/// <summary>
	/// Sets up this module's own view manager: its root and the folder of its prefabs.
	/// </summary>
	internal class InitCommand : Command
	{
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			// Both modules have views of the same names (IngameView), so the Pişti prefabs load
			// from Resources/Views/Pisti/.
			ViewManagerService.BasePath = "Pisti";
			// The first child of the context view is the root: views under it find this context
			// view first, so they register with this context.
			ViewManagerService.SetRoot(ContextView.transform.GetChild(0).GetComponent<RectTransform>());
		}
	}
}
