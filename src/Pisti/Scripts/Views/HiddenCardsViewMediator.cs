/*
 * Fills a popup with three card sprites taken from the Pisti model, or closes it on its own when
 * that data is unusable. Closing, whether from the button or automatically, plays a click sound
 * and asks the view manager to destroy the view. Injection must be done before OnRegister runs,
 * since it reads the model and the view.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts;
using Assets.Pisti.Scripts.Models.Interfaces;
using Assets.Pisti.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sounds = Assets.Game.Scripts.Sounds;

namespace Assets.Pisti.Scripts.Views
{
    internal class HiddenCardsViewMediator : Mediator
    {
        [Inject]
        public HiddenCardsView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public IPistiModel PistiModel { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        public override void OnRegister()
        {
            View.InfoText.text = LocalizationService._("Yerdeki kartlar");
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            // Only the first three sprites are shown, so this needs at least three cards and one
            // sprite per card; for example, four cards with three sprites would close the popup.
            if (PistiModel.HiddenCards == null
                || PistiModel.HiddenCards.Length < 3 || PistiModel.HiddenCardSprites == null || PistiModel.HiddenCards.Length != PistiModel.HiddenCardSprites.Length)
            {
                // The close is scheduled 0.1 seconds later through DOTween, not run inside
                // OnRegister, and it still plays the click sound.
                DOVirtual.DelayedCall(0.1f, OnCloseButtonClicked);
                return;
            }
            View.Card1.sprite = PistiModel.HiddenCardSprites[0];
            View.Card2.sprite = PistiModel.HiddenCardSprites[1];
            View.Card3.sprite = PistiModel.HiddenCardSprites[2];
        }

        private void OnCloseButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            ViewManagerService.Destroy(View);
        }
    }
}
