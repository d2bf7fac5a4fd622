/*
 * Keeps one internet-warning alert in step with connectivity changes. Each change first removes
 * any alert with id "internet". When the status is not Reachable and the SmartFox client is also
 * disconnected, a fresh warning with no buttons is shown.
 */
using Assets.Core.InternetStatusService.Services.Enums;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.Commands
{
	internal class InternetStatusChangedCommand : Command
	{
		[Inject]
		public InternetStatus Status { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		public override void Execute()
		{
			// Destroying first means that a return to Reachable clears the warning, and repeated
			// drops replace the alert rather than stack.
			DestroyAlertViewWithId.Dispatch("internet");
			if (Status == InternetStatus.Reachable) return;
			// A SmartFox client that is still connected suppresses the warning even when the
			// status is not Reachable.
			if (!this.SmartFoxService.Client.IsConnected)
				ShowAlert.Dispatch(new AlertVO
				{
					Id = "internet",
					Text = LocalizationService._("Lütfen internet bağlantınızı kontrol ediniz.")
				});
		}
	}
}
