/*
 * Drives the create-table form. On registration it looks up the room named by the view, prefills
 * the bet from the room's BetRange, wires the buttons and fills every label with localized text.
 * Accepting packs the bet, toggle values and switcher states into an SFSObject and dispatches it
 * with the room name on CreateGameSignal. The form stays open until the close button or
 * DestroyCreateGameSignal destroys it. OnRemove drops the DestroyCreateGameSignal listener that
 * OnRegister added.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using JetBrains.Annotations;
using Sfs2X.Entities.Data;
using System.Linq;

namespace Assets.Pisti.Scripts.Views
{
    internal class CreateGameViewMediator : Mediator
    {
        [Inject] public CreateGameView View { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ShowAlertSignal ShowAlert { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public CreateGameSignal CreateGame { get; set; }
        [Inject] public DestroyCreateGameSignal DestroyCreateGame { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {            
            // Both early exits destroy the view before any listener is attached, so nothing is
            // wired or localized for a form that cannot be used.
            if (string.IsNullOrEmpty(View.RoomName))
            {
                OnCloseButtonClicked();
                return;
            }
            
            RoomVO room = RoomService.GetRoom(View.RoomName);
            // An unknown room closes the form as well.
            if (room == null)
            {
                OnCloseButtonClicked();
                return;
            }
            
            // Takes the trimmed text before the first '-' of BetRange; a range such as "100 -
            // 5000" gives "100". A range without '-' is used whole.
            View.BetInputField.text = room.BetRange.Split('-')[0].Trim();
            
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.AcceptButton.onClick.AddListener(OnAcceptButtonClicked);
            DestroyCreateGame.AddListener(OnCloseButtonClicked);

            View.BetLabel.text = LocalizationService._("Masa Puanı");
            
            View.TypeLabel.text = LocalizationService._("Oyun Türü");
            View.TypeCoopText.text = LocalizationService._("Eşli");
            View.TypeSingleText.text = LocalizationService._("Tekli");
            
            View.TimeLabel.text = LocalizationService._("Süre/sn");
            View.TimeNoneText.text = LocalizationService._("Yok");
            
            View.ScoreLabel.text = LocalizationService._("Masa Skoru");
                        
            View.ChatsLabel.text = LocalizationService._("Sohbet");
            View.SpectatorChatLabel.text = LocalizationService._("İzleyici Sohbeti");
            View.SpectatorsLabel.text = LocalizationService._("El izleyiciye açık");
            View.InviteOnlyLabel.text = LocalizationService._("Davetli Masa");
            View.BotsLabel.text = LocalizationService._("Bot Aktif");
            View.SpectatorsEnabledLabel.text = LocalizationService._("İzleyici Girişi");
        }
        
        /// <summary>
        /// Shared by the close button and DestroyCreateGameSignal; it also plays the click sound on
        /// the early exits of OnRegister.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1.0f);
        }
        
        private void OnAcceptButtonClicked()
        {
            int point;
            // Unparseable or empty bet text is sent as 0.
            if (!int.TryParse(View.BetInputField.text, out point))
                point = 0;

            var data = SFSObject.NewInstance();
            data.PutInt("point", point);
            // type, timer and gs each take the integer of their group's first active toggle.
            data.PutInt("type", View.TypeToggleGroup.ActiveToggles().FirstOrDefault().GetComponent<UIItemValue>().GetValueAsInt());
            data.PutInt("timer", View.TimeToggleGroup.ActiveToggles().FirstOrDefault().GetComponent<UIItemValue>().GetValueAsInt());
            data.PutInt("gs", View.ScoreToggleGroup.ActiveToggles().FirstOrDefault().GetComponent<UIItemValue>().GetValueAsInt());
            // The five chat, spectator, invite and bot switches travel as cb1 to cb5 inside a
            // nested boolArr object rather than as top-level keys.
            var boolObj = SFSObject.NewInstance();
            boolObj.PutBool("cb1", View.ChatsSwitcher.Checked);
            boolObj.PutBool("cb2", View.SpectatorChatSwitcher.Checked);
            boolObj.PutBool("cb3", View.SpectatorsSwitcher.Checked);
            boolObj.PutBool("cb4", View.InviteOnlySwitcher.Checked);
            boolObj.PutBool("cb5", View.BotsSwitcher.Checked);
            data.PutSFSObject("boolArr", boolObj);
            // sc is written as 10 or 0; GameSettingsViewMediator treats any value above 0 as
            // enabled.
            data.PutInt("sc", View.SpectatorsEnabledSwitcher.Checked ? 10 : 0);

            CreateGame.Dispatch(View.RoomName, data);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1.0f);
        }
        
        public override void OnRemove()
        {
            DestroyCreateGame.RemoveListener(OnCloseButtonClicked);
        }
    }
}
