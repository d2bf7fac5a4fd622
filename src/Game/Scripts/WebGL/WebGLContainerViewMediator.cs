/*
 * Keeps the WebGL container's height in step with ContainerResizeHeightSignal, listening from
 * OnRegister until OnRemove.
 */
using Assets.Core.ViewManagerService.Signals;
using Assets.Game.Scripts.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
    class WebGLContainerViewMediator : Mediator
    {
        #region Properties

        [Inject]
        public WebGLContainerView View { get; set; }

        [Inject]
        public ContainerResizeHeightSignal ContainerResizeHeight { get; set; }

        [Inject]
        public ViewEnabledSignal ViewEnabled { get; set; }

        [Inject]
        public ViewDisabledSignal ViewDisabled { get; set; }

        #endregion

        #region Mediator Methods

        public override void OnRegister()
        {
            ContainerResizeHeight.AddListener(OnResizeContainerHeight);
        }

        #endregion

        #region Event Handlers

        private void OnResizeContainerHeight(float height)
        {
            // Container must carry a LayoutElement. The value is only a minimum, so the parent
            // layout gives Container at least this height and may still make it taller.
            View.Container.GetComponent<LayoutElement>().minHeight = height;
        }

        #endregion

        public override void OnRemove()
        {
            ContainerResizeHeight.RemoveListener(OnResizeContainerHeight);
        }
    }
}
