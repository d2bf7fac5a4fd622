/*
 * Turns a chat send result into a localized alert. Execute retains the command, picks the message
 * and buttons for the result, and dispatches ShowAlertSignal with an AlertVO whose OnComplete
 * calls back into this command. The command is released when the alert completes, or at once when
 * the result has no message. Most results get one green button; the Disabled, GameLimit and VIP
 * cases replace it with a green button that opens a view and a red button that only closes.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Core.LocalizationService.Services.Interfaces;
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.SmartFoxService.Services.Enums;
    using Assets.Game.Scripts.Views;
    using Assets.Game.Scripts.Views.AlertViews;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Facebook.Unity;
    using System.Collections.Generic;
    using Assets.Core.ViewManagerService.Services.Interfaces;

    class ShowChatResultMessageCommand : Command
	{
		#region Properties

		[Inject]
		public ChatSendResult Result { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
        public IViewManagerService ViewManagerService { get; set; }
		
		#endregion

		#region Exposed Functions

		public override void Execute()
		{
            // Retaining keeps the command alive after Execute returns. It is released either by
            // the early return below or by OnCompleted.
            Retain();
			string text = string.Empty;
			// This default single-button list is used by every result that does not clear and
			// rebuild it.
			List<AlertButtonVO> buttons = new List<AlertButtonVO>()
			{
				new AlertButtonVO()
				{
					Color = AlertButtonVO.AlertButtonColor.Green,
					Text = LocalizationService._("Tamam")
				}
			};
			// Results without a case here leave text empty, which skips the alert.
			switch (Result)
			{
				case ChatSendResult.AdminBlocked:
                    text = LocalizationService._("Salon sohbeti adminler tarafından kapatılmıştır.");
                    break;

                case ChatSendResult.AdminBlockedYou:
                    text = LocalizationService._("Adminler tarafından mesaj yazmanız geçici bir süre için engellenmiştir.");
                    break;

                case ChatSendResult.Blocked:
                    text = LocalizationService._("Sohbet edebilmeniz için kişinin engelini kaldırmalısınız.");
                    break;

                case ChatSendResult.BlockedFrom:
                    text = LocalizationService._("Sizi engellediği için bu kişiyle sohbet edemezsiniz.");
                    break;

                case ChatSendResult.Disabled:
                    text = LocalizationService._("Özel Sohbet ayarınız kapalı!\nAyarlar bölümünden Özel Sohbet özelliğini açmalısınız.");
                    // Clear drops the default button, so only the two buttons added here appear.
                    buttons.Clear();
                    buttons.Add(new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Green,
                        Text = LocalizationService._("Ayarlar"),
                        OnClicked = delegate ()
                        {
                            // Clicking this button opens the settings view through the view
                            // manager.
                            ViewManagerService.Get<SettingsView>();
                        }
                    });
                    buttons.Add(new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("Kapat")
                    });
                    break;

                case ChatSendResult.SameGame:
                    text = LocalizationService._("Bu oyuncu ile aynı masada bulunduğunuz için özel mesaj özelliğini kullanamazsınız!");
                    break;

                case ChatSendResult.GameLimit:
                    // The 30 fills the {0} placeholder of the localized text.
                    text = LocalizationService._("Oyun sayınız {0} altında olduğu için bu özelliği kullanamazsınız. VIP satın alarak bu limiti kaldırabilirsiniz.", 30);
                    buttons.Clear();
                    buttons.Add(new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Green,
                        Text = LocalizationService._("VIP Al"),
                        OnClicked = delegate () {
                            ViewManagerService.Get<PurchaseView>();
                        }
                    });
                    buttons.Add(new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("Kapat")
                    });
                    break;
                // Like GameLimit, the green button opens the purchase view and the red one only
                // closes the alert.
                case ChatSendResult.VIP:
                    text = LocalizationService._("Bu özellikten yararlanabilmeniz için VIP üyelelik satın almalısınız.\nVip üye olmak istermisiniz?");
                    buttons.Clear();
                    buttons.Add(new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Green,
                        Text = LocalizationService._("Evet"),
                        OnClicked = delegate ()
                        {
                            ViewManagerService.Get<PurchaseView>();
                        }
                    });
                    buttons.Add(new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("Hayır")
                    });
                    break;
			}
			// With no message there is nothing to show, so the Retain from the start is undone
			// here.
			if (string.IsNullOrEmpty(text))
			{ Release(); return; }
			// The Id is "chat_" plus the enum name, for example "chat_VIP". ShowAlertCommand puts
			// this Id into the view's object name.
			ShowAlert.Dispatch(new AlertVO()
			{
				Id = "chat_" + Result,
				Text = text,
				Buttons = buttons.ToArray(),
				OnComplete = OnCompleted
			});
		}

		/// <summary>
		/// This is the alert completion callback. The clicked button index is ignored and the
		/// command is released.
		/// </summary>
		private void OnCompleted(int index)
		{
			Release();
		}

		#endregion
	}
}
