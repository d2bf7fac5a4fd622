/*
 * Validates a request to open a game in a named room before handing it to the room service. A
 * missing room just dismisses the create-game UI. A point value outside the room's bet range, or
 * more than the player can cover, raises an alert and leaves that UI open. Otherwise the loading
 * view is shown, the game is created and the create-game UI is dismissed.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.Commands
{
	internal class CreateGameCommand : Command
	{
		[Inject]
		public string RoomName { get; set; }
		[Inject]
		public ISFSObject Settings { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public DestroyCreateGameSignal DestroyCreateGame { get; set; }

		public override void Execute()
		{
			var room = RoomService.GetRoom(RoomName);

			if (room == null)
			{
				DestroyCreateGame.Dispatch();
				return;
			}

			var point = Settings.GetInt("point");
			// BetRange is a "min-max" string, and both bounds are inclusive. For "100-500", a
			// point of 50 or 600 is rejected while 100 and 500 pass. int.Parse accepts surrounding
			// spaces, and the alert text trims them.
			var range = room.BetRange.Split('-');
			if (point < int.Parse(range[0]) || point > int.Parse(range[1]))
			{
				ShowAlert.Dispatch(new AlertVO
				{
					Text = LocalizationService._("Bu oda da en az {0} en çok {1} ZL'lik oyun kurabilirsiniz.", range[0].Trim(), range[1].Trim()),
					Buttons = new[]{new AlertButtonVO {
										Color = AlertButtonVO.AlertButtonColor.Red,
										Text  = LocalizationService._("TAMAM")
									}}
				});

				return;
			}

			// The player must hold one and a half times the stake. For point 200 the threshold is
			// 300, so 299 points fails and 300 passes.
			if (this.SmartFoxService.Me.Points() < point * 1.5f)
			{
				// Unlike the range branch above, this branch removes any loading view before
				// alerting.
				ViewManagerService.Destroy<LoadingView>();
				ShowAlert.Dispatch(new AlertVO
				{
					Text = LocalizationService._("Puanınız masa açmak için yeterli değil!\nZL satın alabilirsiniz."),
					Buttons = new[]{new AlertButtonVO {
										// The second button opens the purchase view when clicked.
										Color = AlertButtonVO.AlertButtonColor.Red,
										Text  = LocalizationService._("KAPAT")
									},
									new AlertButtonVO {
										Color = AlertButtonVO.AlertButtonColor.Green,
										Text  = LocalizationService._("SATIN AL"),
										OnClicked = () => ViewManagerService.Create<PurchaseView>()
									}}
				});
				return;
			}

			// The loading view is opened before the request is sent and is not closed by this
			// command.
			ViewManagerService.Get<LoadingView>(true);
			RoomService.CreateGame(room, Settings);
			DestroyCreateGame.Dispatch();
		}
	}
}
