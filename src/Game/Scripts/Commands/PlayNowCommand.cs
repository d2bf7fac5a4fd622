/*
 * Starts a quick game in the named room unless the player already has a current game. In that case
 * an alert names the current room and game and nothing is sent. An unknown room name is ignored
 * without any message. Otherwise the loading view is opened and the room service's PlayNow is
 * called.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.Commands
{
	internal class PlayNowCommand : Command
	{
		[Inject]
		public string RoomName { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		
		public override void Execute()
		{
			if (this.RoomService.CurrentGame != null)
			{
				// The argument joins the room name and No() with a space; room "Salon" with No()
				// giving 7 yields "Salon 7". CurrentRoom must be set whenever CurrentGame is.
				ShowAlert.Dispatch(new AlertVO
				{
					Text = LocalizationService._("Şuan zaten {0} masasındasınız. Yeni bir masa açmak için bu masayı kapatmalısınız.", this.RoomService.CurrentRoom.Name + " " + RoomService.CurrentGame.No()),
					Buttons = new[]{new AlertButtonVO {
										Color = AlertButtonVO.AlertButtonColor.Red,
										Text  = LocalizationService._("TAMAM")
									}}
				});
				return;
			}

			var room = RoomService.GetRoom(RoomName);
			// An unknown room gives no alert, and the loading view is not opened.
			if(room == null) return;

			// The loading view is opened before PlayNow and is not closed by this command.
			ViewManagerService.Get<LoadingView>(true);
			this.RoomService.PlayNow(room);
		}
	}
}
