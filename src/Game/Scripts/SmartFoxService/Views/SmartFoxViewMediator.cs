/*
 * Keeps the SmartFox client serviced while its view is in the scene. Update pumps the client's
 * event queue every frame, and a looping tween sends an empty "$CT" extension request every ten
 * seconds while connected. OnDisabled schedules the view and its parent to be reactivated after
 * half a second, and OnRemove kills both tweens.
 */
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using JetBrains.Annotations;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Game.Scripts.SmartFoxService.Views
{
    internal class SmartFoxViewMediator : Mediator
    {
        /// <summary>
        /// Created once and reused as the payload of every repeated request.
        /// </summary>
        private readonly ISFSObject _emptySFSObject = SFSObject.NewInstance();

        private Tween _tween;

        private Tween _enableTween;

        [Inject] public SmartFoxView View { get; set; }

        [Inject] public ISmartFoxService SmartFoxService { get; set; }

        public override void OnRegister()
        {
            // SetLoops(-1) repeats the ten-second delayed call until it is killed, so the first
            // send happens ten seconds after registration.
            _tween = DOVirtual.DelayedCall(10f, SendAliveMessage).SetLoops(-1);
        }

        private void SendAliveMessage()
        {
            if (SmartFoxService != null && SmartFoxService.Client != null && SmartFoxService.Client.IsConnected)
            {
                SmartFoxService.Send(new ExtensionRequest("$CT", _emptySFSObject), SmartFoxQueueType.NONE);
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            if (SmartFoxService != null && SmartFoxService.Client != null)
            {
                // SmartFox listeners fire only when ProcessEvents runs, so without this call no
                // client events reach the signals.
                SmartFoxService.Client.ProcessEvents();
            }
        }

        /// <summary>
        /// Kills the repeating keep-alive and any pending re-enable so neither calls into a removed
        /// mediator.
        /// </summary>
        public override void OnRemove()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }
            if (_enableTween != null)
            {
                _enableTween.Kill();
            }
        }

        public override void OnDisabled()
        {
            _enableTween = DOVirtual.DelayedCall(0.5f, () =>
            {
                View.gameObject.SetActive(true);
                View.transform.parent.gameObject.SetActive(true);
            });
        }
    }
}
