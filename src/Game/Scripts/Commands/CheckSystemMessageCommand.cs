/*
 * Handles the server's system-message command. A non-empty message with a "type" of "chat" goes to
 * the chat signal, and any other type value is dropped. A message with no type becomes an alert:
 * the previous system-message alert is destroyed, and after a one-second delay a new one with a
 * single red button is shown and the loading view is removed. The command stays retained across
 * that delay.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.Views;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using TMPro;

namespace Assets.Game.Scripts.Commands
{
	internal class CheckSystemMessageCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }
		[Inject]
		public SystemMessageToChatSignal SystemMessageToChat { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			if (Command != SmartFoxExtensionCommands.SystemMessage) return;

			// Because of Trim, a message of only whitespace counts as empty and fails the command
			// with nothing shown.
			var message = this.Data.GetUtfString("message").Trim();
			if (string.IsNullOrEmpty(message))
			{
				Fail();
				return;
			}

			if (Data.ContainsKey("type"))
			{
				switch (Data.GetUtfString("type"))
				{
					case "chat":
						SystemMessageToChat.Dispatch(message);
						break;
				}
			}
			else
			{
				Retain();
				// Reusing the fixed id "SystemMessage" means a new message replaces the earlier
				// alert instead of stacking with it.
				DestroyAlertViewWithId.Dispatch("SystemMessage");
				// DOTween's DelayedCall runs the lambda after one second; the Retain above keeps
				// the command from being released before it fires.
				DOVirtual.DelayedCall(1f, () =>
				{
					ShowAlert.Dispatch(new AlertVO {
						Text = message,
						Id = "SystemMessage",
						Buttons = new[]{new AlertButtonVO {
										Color = AlertButtonVO.AlertButtonColor.Red,
										Text  = LocalizationService._("KAPAT")
									}}
					});
					Release();
					ViewManagerService.Destroy<LoadingView>();
				});
			}

			// Fail runs immediately on both branches, even while the delayed alert is still
			// pending.
			Fail();
		}
	}
}
