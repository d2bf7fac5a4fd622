using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.Commands
{
	/// <summary>
	/// Handles the kick pushes: "$KUFG" tells the user the table owner removed them from the table
	/// (the server has already taken them out of the room); "$KUFS" removes the user from the
	/// system, so the client logs out.
	/// </summary>
	internal class CheckKickUserCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public DisconnectSignal Disconnect { get; set; }

		public override void Execute()
		{
			switch (Command)
			{
				case SmartFoxExtensionCommands.KickUserFromGame:
					// Only the kicked user is told.
					if (!SmartFoxService.IsItMe(Data.GetUtfString("userName"))) break;
					ShowAlert.Dispatch(new AlertVO
					{
						Text = LocalizationService._("Masa sahibi sizi masadan çıkardı."),
						Buttons = new[]
						{
							new AlertButtonVO
							{
								Color = AlertButtonVO.AlertButtonColor.Red,
								Text = LocalizationService._("KAPAT")
							}
						}
					});
					break;
				case SmartFoxExtensionCommands.KickUserFromSystem:
					Disconnect.Dispatch();
					break;
				default:
					return;
			}

			Fail();
		}
	}
}
