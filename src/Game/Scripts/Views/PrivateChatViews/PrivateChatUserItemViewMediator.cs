using Assets.Core.AudioService.Signals;
using Assets.Game.Scripts.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views.PrivateChatViews
{
    /// <summary>
    /// A click on the row switches the chat panel to its user; the close button ends that
    /// conversation and removes the row. The row is highlighted while its user is the active one.
    /// </summary>
    internal class PrivateChatUserItemViewMediator : Mediator
    {
        [Inject]
        public PrivateChatUserItemView View { get; set; }

        [Inject]
        public SwitchToUsersChatPanelSignal SwitchToUsersChatPanel { get; set; }

        [Inject]
        public CloseUsersChatPanelSignal CloseUsersChatPanel { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            SwitchToUsersChatPanel.AddListener(OnSwitchToUsersChatPanel);
            View.Button.onClick.AddListener(OnButtonClicked);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
        }

        private void OnSwitchToUsersChatPanel(string id)
        {
            View.SetActive(id == View.Id);
            // Opening the conversation reads its messages.
            if (id == View.Id) View.UnreadAnimation(false);
        }

        private void OnButtonClicked()
        {
            SwitchToUsersChatPanel.Dispatch(View.Id);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnCloseButtonClicked()
        {
            // The chat mediator forgets the row and clears the chat; the row itself goes here.
            CloseUsersChatPanel.Dispatch(View.Id);
            Destroy(View.gameObject);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        public override void OnRemove()
        {
            SwitchToUsersChatPanel.RemoveListener(OnSwitchToUsersChatPanel);
        }
    }
}
