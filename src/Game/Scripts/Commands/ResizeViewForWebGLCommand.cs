/*
 * Shrinks a newly shown view for the WebGL layout. If the injected view sits directly under the
 * view manager's root, it is scaled to 70% and, unless it is a private chat view, given fixed
 * offsets; the resized view is then announced through ViewResizedForWebGLSignal. The change is
 * applied immediately and applied again after a short DOTween delay.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.Views.RoomViews;
    using Assets.Game.Scripts.WebGL;
    using Assets.Game.Scripts.Views;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.context.api;
    using Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Assets.Core.ViewManagerService.Services.Interfaces;
    using UnityEngine;
    using DG.Tweening;
    
    class ResizeViewForWebGLCommand : Command
	{
		#region Properties

		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView { get; set; }
		[Inject]
		public MonoBehaviour View { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public ViewResizedForWebGLSignal ViewResizedForWebGL { get; set; }
		
		#endregion

		#region Exposed Functions

		public override void Execute()
        {
            RectTransform rt = View.GetComponent<RectTransform>();
            if (rt == null || rt.gameObject == null)
            { return; }
            Modify();
            // The second pass runs 0.05 s later through DOTween. Modify repeats all its checks
            // because the view may have been destroyed or reparented by then.
            DOVirtual.DelayedCall(0.05F, Modify);
        }

        private void Modify()
        {
            if (View == null || View.gameObject == null)
            { return; }
            RectTransform rt = View.GetComponent<RectTransform>();
            if (rt == null || rt.gameObject == null)
            { return; }
            // Only views parented straight to the root are resized; nested views keep their own
            // layout.
            if (rt.parent != ViewManagerService.GetRoot())
            { return; }
            if (View.GetType() == typeof(RoomUserListView) || View.GetType() == typeof(WebGLSettingsView))
            { return; }
            rt.localScale = new Vector3(0.7F, 0.7F, 1);
            if (View.GetType() != typeof(PrivateChatView))
            {
                // These offsets stretch the rect 196 units past its anchors left and right and 130
                // units above and below, so the rect is 392 wider and 260 taller than its anchor
                // area.
                rt.offsetMin = new Vector2(-196, -130);
                rt.offsetMax = new Vector2(196, 130);
            }
            ViewResizedForWebGL.Dispatch(View);
        }

		#endregion
	}
}
