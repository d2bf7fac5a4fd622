/*
 * Starts the pot-breaking effect with a sound and 70 particles, and waits once for it to finish.
 * On completion it dispatches GameStarting only if the model was waiting for this animation, and
 * clears that flag first. It then opens GameFinishedView with the pot view's Data and destroys the
 * pot view.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.Game.Scripts.Views
{
    class PotBrokenViewMediator : Mediator
    {
        [Inject]
        public PotBrokenView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public IIngameModel IngameModel { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public GameStartingSignal GameStarting { get; set; }

        public override void OnRegister()
        {
            PlayAudio.Dispatch(Sounds.Instance.Canak, 1f);

            // AddOnce drops the handler after its first call; it is registered before Animate so
            // the completion is caught.
            View.AnimationCompletedSignal.AddOnce(OnAnimationCompleted);
            View.Animate(70);
        }

        void OnAnimationCompleted()
        {
            if (IngameModel.WaitForPotAnimation)
            {
                IngameModel.WaitForPotAnimation = false;

                GameStarting.Dispatch();
            }

            // The Data set on the pot view is passed on to the finished view before the pot view
            // is destroyed.
            ViewManagerService.Create<GameFinishedView>().Data = View.Data;
            ViewManagerService.Destroy(View);
        }
    }
}
