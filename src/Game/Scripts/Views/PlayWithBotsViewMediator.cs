/*
 * Drives the "waiting for other players" panel by filling its three texts from the localization
 * service, wiring its two buttons and starting a looping fade over the view's blips. Either button
 * plays a click sound and destroys the view before anything else happens. The close button then
 * sends the StartWithDummies extension command for the current game room and shows a one-button
 * alert. The start button sends StartWithBots only when a current game exists and the local user
 * is its owner and not a spectator. OnRemove kills the looping sequence.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Game.Scripts.Views
{
    class PlayWithBotsViewMediator : Mediator
    {
        /// <summary>
        /// Holds the endless sequence built in Animate so OnRemove can kill it; left running, it
        /// would keep tweening the blips after the view is gone.
        /// </summary>
        Sequence _seq;

        [Inject]
        public PlayWithBotsView View { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public IIngameModel IngameModel { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        public override void OnRegister()
        {
            View.Text.text = LocalizationService._("Diğer Oyuncular Bekleniyor");
            View.CloseButtonText.text = LocalizationService._("Davet Et");
            View.StartButtonText.text = LocalizationService._("Hemen Oyna");

            // Both handlers destroy the view first, so each click closes the panel whether or not
            // a request follows.
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.StartButton.onClick.AddListener(OnStartButtonClicked);

            Animate();
        }

        void OnCloseButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);

            ViewManagerService.Destroy(View);

            // Empty payload, addressed to RoomService.CurrentGame and sent with
            // SmartFoxQueueType.NONE; unlike the start path, this request is sent without checking
            // ownership or spectator state.
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.StartWithDummies, new SFSObject(), RoomService.CurrentGame), SmartFoxQueueType.NONE);

            // Single red button with localized text and no handler set here, so it only
            // acknowledges the message.
            ShowAlert.Dispatch(new AlertVO()
            {
                Text = LocalizationService._("Davetler Gönderildi!"),
                Buttons = new AlertButtonVO[]
                {
                    new AlertButtonVO() { Color = AlertButtonVO.AlertButtonColor.Red, Text = LocalizationService._("Tamam") },
                }
            });
        }

        void OnStartButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);

            ViewManagerService.Destroy(View);

            // The panel is already destroyed at this point, so a spectator, a non-owner or a
            // missing game simply closes it without sending a request.
            if (RoomService.CurrentGame == null || IngameModel.AmISpectator || !IngameModel.AmIOwner)
                return;

            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.StartWithBots, new SFSObject(), RoomService.CurrentGame), SmartFoxQueueType.NONE);
        }

        void Animate()
        {
            // Each blip starts at 0.2 alpha and fades to 1 in turn (0.3 s each), then all fade
            // back to 0.2 in the same order; with 4 blips one pass takes 8 × 0.3 = 2.4 s.
            _seq = DOTween.Sequence();

            foreach (var blip in View.Blips)
            {
                blip.color = new UnityEngine.Color(1, 1, 1, 0.2f);

                _seq.Append(blip.DOFade(1, 0.3f));
            }

            foreach (var blip in View.Blips)
            {
                _seq.Append(blip.DOFade(0.2f, 0.3f));
            }

            // -1 repeats forever, and Yoyo plays every other loop in reverse.
            _seq.SetLoops(-1, LoopType.Yoyo);
        }


        public override void OnRemove()
        {
            // The null-conditional skips the kill when no sequence was ever created.
            _seq?.Kill();
        }

    }
}
