/*
 * Ties the WebGL container's minimum height to ContainerResizeHeightSignal. The mediator
 * subscribes on register and unsubscribes on remove, so each height dispatched while the view
 * lives is written to the container's LayoutElement.
 */
using Assets.Game.Scripts.Signals;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using View = Assets.StrangeIoC.scripts.strange.extensions.mediation.impl.View;
using Mediator = Assets.StrangeIoC.scripts.strange.extensions.mediation.impl.Mediator;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Pisti.Scripts.WebGL
{
    internal class PistiWebGLContainerView : View
    {
        public RectTransform Container;
        public RectTransform ViewContainer;
    }

    internal class PistiWebGLContainerViewMediator : Mediator
    {
        [Inject]
        public PistiWebGLContainerView View { get; set; }

        [Inject]
        public ContainerResizeHeightSignal ContainerResizeHeight { get; set; }

        public override void OnRegister()
        {
            ContainerResizeHeight.AddListener(OnResizeContainerHeight);
        }

        private void OnResizeContainerHeight(float height)
        {
            // Kills any running tween on the LayoutElement first, so an in-flight height animation
            // cannot overwrite the new value on later frames.
            View.Container.GetComponent<LayoutElement>().DOKill();
            // Container must carry a LayoutElement, and the height is set at once rather than
            // animated.
            View.Container.GetComponent<LayoutElement>().minHeight = height;
        }

        public override void OnRemove()
        {
            // Unsubscribing stops the signal from calling into a removed view.
            ContainerResizeHeight.RemoveListener(OnResizeContainerHeight);
        }
    }
}
