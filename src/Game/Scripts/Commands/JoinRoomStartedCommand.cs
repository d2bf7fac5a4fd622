/*
 * Watches a room join attempt and shows a timeout alert if neither a join nor a join error arrives
 * within 15 seconds. The command retains itself, starts a DOTween delayed call and listens on both
 * signals. Whichever event comes first runs Done, which kills the timer, detaches both listeners
 * and releases the command. Only the timeout path shows the alert.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.Commands
{
	internal class JoinRoomStartedCommand : Command
	{
		[Inject]
		public SmartFoxRoomJoinSignal SmartFoxRoomJoin { get; set; }
		[Inject]
		public SmartFoxRoomJoinErrorSignal SmartFoxRoomJoinError { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }

		/// <summary>
		/// Kept so Done can stop the pending timeout when the join finishes first.
		/// </summary>
		private Tween _timer;

		public override void Execute()
		{
			Retain();
			// The delay is in seconds; this is the only call to Done that passes true and so shows
			// the alert.
			_timer = DOVirtual.DelayedCall(15, () => Done(true));
			this.SmartFoxRoomJoin.AddListener(OnJoined);
			this.SmartFoxRoomJoinError.AddListener(this.OnSmartFoxRoomJoinError);
		}

		private void OnJoined(Room room, BaseEvent e)
		{
			Done();
		}

		private void OnSmartFoxRoomJoinError(short code, string message, BaseEvent e)
		{
			Done();
		}

		private void Done(bool showMessage = false)
		{
			// Killing the tween stops the timeout from firing later and calling Done a second
			// time.
			if(this._timer != null) this._timer.Kill();
			// Both listeners are removed on every path, so a later join or join error does not
			// call Done again on a released command.
			this.SmartFoxRoomJoin.RemoveListener(OnJoined);
			this.SmartFoxRoomJoinError.RemoveListener(this.OnSmartFoxRoomJoinError);
		    if (showMessage)
		    {
                // An older timeout alert with the same id is removed first, so repeated timeouts
                // leave a single alert.
                DestroyAlertViewWithId.Dispatch("RoomJoinTimeout");
                ShowAlert.Dispatch(new AlertVO
                {
                    Id = "RoomJoinTimeout",
                    Text = LocalizationService._("Odaya giriş zaman aşımına uğradı. Lütfen tekrar deneyiniz."),
                    Buttons = new[]
                    {
                        new AlertButtonVO {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text  = LocalizationService._("KAPAT")
                        }
                    }
                });
            }
            
			Release();
		}
	}
}
