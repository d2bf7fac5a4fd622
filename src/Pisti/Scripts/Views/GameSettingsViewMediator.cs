/*
 * Fills the table settings panel from the current game's settings. It closes the panel on the
 * close button or on DestroyGameSettingsViewSignal. Both listeners are attached before the
 * current-game check, so the signal listener that OnRemove drops is in place even when the panel
 * closes at once. Only the close button plays the click sound; the signal closes silently.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using JetBrains.Annotations;

namespace Assets.Pisti.Scripts.Views
{
    internal class GameSettingsViewMediator : Mediator
    {
        [Inject] public GameSettingsView View { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public DestroyGameSettingsViewSignal DestroyGameSettingsView { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            DestroyGameSettingsView.AddListener(OnDestroyGameSettingsView);
            
            if (RoomService.CurrentGame == null)
            {
                // With no current game, the panel destroys itself after a 0.1 s DOTween delay
                // instead of inside OnRegister, and no text or switcher is filled.
                DOVirtual.DelayedCall(0.1f, () => { ViewManagerService.Destroy(View); });
                return;
            }
            GameRoomSettingsHelper settings = RoomService.CurrentGame.Settings();
            
            View.BetText.text = settings.Points.ToCasual();
            // A Type of 4 shows the Eşli label; every other value shows Tekli.
            View.TypeText.text = settings.Type == 4 ? LocalizationService._("Eşli") : LocalizationService._("Tekli");
            // A Timer of 0 shows the Yok label instead of a number.
            View.TimeText.text = settings.Timer == 0 ? LocalizationService._("Yok") : settings.Timer.ToString();
            
            // The target score is the table's "gs" setting, as the create form writes it.
            View.ScoreText.text = settings.Score.ToString();
            
            View.ChatsSwitcher.Checked = settings.GeneralChat;
            View.SpectatorChatSwitcher.Checked = settings.SpectatorChat;
            View.SpectatorsSwitcher.Checked = settings.HandOpenToSpectators;
            View.InviteOnlySwitcher.Checked = settings.InvitationOnly;
            View.BotsSwitcher.Checked = settings.BotsActive;
            // Reads sc from the raw settings object. The create form writes 10 or 0, so any value
            // above 0 counts as enabled.
            View.SpectatorsEnabledSwitcher.Checked = settings.Object.GetInt("sc") > 0;

            View.TitleText.text = LocalizationService._("Masa Ayarı");
            View.BetLabel.text = LocalizationService._("M.Puanı");
            View.ScoreLabel.text = LocalizationService._("M.Skoru");
            View.TimeLabel.text = LocalizationService._("Süre/sn");
            View.TypeLabel.text = LocalizationService._("Oyun Türü");
            View.ChatsLabel.text = LocalizationService._("Sohbet");
            View.SpectatorChatLabel.text = LocalizationService._("İzleyici Sohbeti");
            View.SpectatorsLabel.text = LocalizationService._("El izleyiciye açık");
            View.InviteOnlyLabel.text = LocalizationService._("Davetli Masa");
            View.BotsLabel.text = LocalizationService._("Çıkanın yerine bot");
            View.SpectatorsEnabledLabel.text = LocalizationService._("İzleyici Girişi");
        }

        private void OnDestroyGameSettingsView()
        {
            ViewManagerService.Destroy(View);
        }

        private void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1.0f);
        }
        
        public override void OnRemove()
        {
            DestroyGameSettingsView.RemoveListener(OnDestroyGameSettingsView);
        }
    }
}
