/*
 * Drives the private chat button. A private message from someone else starts its pulse. A click
 * stops the pulse, opens the private chat view and plays the click sound.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.PrivateChatViews
{
    /// <summary>
    /// The private chat button pulses when a message from another user arrives; a click stops the
    /// pulse and shows the private chat panel.
    /// </summary>
    internal class PrivateChatButtonViewMediator : Mediator
    {
        [Inject]
        public PrivateChatButtonView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public PrivateMessageSignal PrivateMessage { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            PrivateMessage.AddListener(OnPrivateMessage);
            View.GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        private void OnPrivateMessage(User user, PrivateChatMessageVO vo)
        {
            // The signal can carry messages whose sender is the local user; those leave the button
            // still.
            if (SmartFoxService.IsItMe(user)) return;
            View.Animate(true);
        }

        private void OnClicked()
        {
            View.Animate(false);
            // Passing true to Get opens the view if it is not open yet, so a click works whether
            // or not the chat panel was created before.
            ViewManagerService.Get<PrivateChatView>(true).Show();
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        public override void OnRemove()
        {
            // The signal is shared and outlives this mediator, so its listener must go here;
            // otherwise a later message would call Animate on a removed view.
            PrivateMessage.RemoveListener(OnPrivateMessage);
        }
    }
}
