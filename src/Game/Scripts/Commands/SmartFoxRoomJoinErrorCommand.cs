/*
 * Reacts to a failed room join by replacing any earlier join-error alert with a fresh one. Execute
 * retains the command, removes the alert with the fixed id, and schedules DelayedCall 0.1 s later
 * through DOTween. That call removes the id again, dispatches the new alert and releases the
 * command. The localized word filling both placeholders is "masa" when the current room is a
 * non-lobby room, and "salon" otherwise.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.Views.AlertViews;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Sfs2X.Core;
    using DG.Tweening;
    using Assets.Core.LocalizationService.Services.Interfaces;

    class SmartFoxRoomJoinErrorCommand : Command
	{
		#region Properties

		[Inject]
		public short Code { get; set; }
        [Inject]
        public string Message { get; set; }
        [Inject]
        public BaseEvent Event { get; set; }
		[Inject]
        public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }

		#endregion

		#region Exposed Functions

        /// <summary>
        /// Every join-error alert shares this id so that DestroyAlertViewWithIdSignal can find and
        /// remove it.
        /// </summary>
        private const string ALERT_VIEW_ID = "RoomJoinError";

        public override void Execute()
        {
            Retain();
            DestroyAlertViewWithId.Dispatch(ALERT_VIEW_ID);
            DOVirtual.DelayedCall(0.1F, DelayedCall);
        }

        private void DelayedCall()
        {
            // The alert is removed a second time in case one with this id appeared during the 0.1
            // s delay.
            DestroyAlertViewWithId.Dispatch(ALERT_VIEW_ID);
            ShowAlert.Dispatch(new AlertVO
            {
                Id = ALERT_VIEW_ID,
                Text = LocalizationService._("Bu {0} doludur. Lütfen başka bir {0} giriş yapınız. İyi eğlenceler.", RoomService.CurrentRoom != null && RoomService.CurrentRoom.Name != "lobby" ? LocalizationService._("masa") : LocalizationService._("salon")),
                Buttons = new AlertButtonVO[]
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("KAPAT")
                    }
                }
            });
            Release();
        }

        #endregion
    }
}
