/*
 * Runs an admin panel opened on another user's profile. OnRegister fills the labels through the
 * localization service and shows only the sections whose privilege checks pass for the local user
 * (SmartFoxService.Me). It also wires the buttons and switchers. Each handler plays a click sound,
 * checks the same privilege again, copies View.User and dispatches a confirmation alert. Only the
 * green button's callback calls ProfileAdminService to kick, mute, change chips or ban; the red
 * button carries just a label. Closing hands the view to the view manager to destroy.
 */
using System.Linq;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.UIExtensions;
using Sfs2X.Entities;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.ProfileViews
{
	class ProfileAdminPanelViewMediator : Mediator
	{
		[Inject] public ProfileAdminPanelView View { get; set; }
		[Inject] public IViewManagerService ViewManagerService { get; set; }
		[Inject] public ILocalizationService LocalizationService { get; set; }
		[Inject] public ISmartFoxService SmartFoxService { get; set; }
		[Inject] public PlayAudioSignal PlayAudio { get; set; }
		[Inject] public IProfileAdminService ProfileAdminService { get; set; }
		[Inject] public ShowAlertSignal ShowAlert { get; set; }

		public override void OnRegister()
        {
			View.TitleText.text = UserHelper.ScreenName(View.User);
			View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
			View.CloseButtonText.text = LocalizationService._("Kapat");

			// Each section's visibility comes from the matching privilege check on the local user,
			// not on the profile's user.
			View.ContainerChat.SetActive(PrivilegeCapabilities.CanMute(SmartFoxService.Me));
			View.ContainerKick.SetActive(PrivilegeCapabilities.CanKick(SmartFoxService.Me));
			// The chat/kick parent stays visible when at least one child section is active. It
			// reads activeSelf right after the two SetActive calls above, so those calls must stay
			// first.
			View.ContainerChatKick.SetActive(View.ContainerChat.activeSelf || View.ContainerKick.activeSelf);

			View.ContainerChipAdd.SetActive(PrivilegeCapabilities.CanAddChip(SmartFoxService.Me));
			View.ContainerChipSet.SetActive(PrivilegeCapabilities.CanSetChip(SmartFoxService.Me));
			// Same rule for chips: the parent is shown if adding or setting chips is allowed.
			View.ContainerChip.SetActive(View.ContainerChipAdd.activeSelf || View.ContainerChipSet.activeSelf);

			View.ContainerBan.SetActive(PrivilegeCapabilities.CanBan(SmartFoxService.Me));

			View.KickButton.onClick.AddListener(OnKickButtonClicked);
			View.KickButtonText.text = LocalizationService._("Sistemden At");
			View.KickInfoText.text = LocalizationService._("Sistemden Anlık Atar");

			View.BlockRoomChatSwitcher.Checked = UserHelper.IsChatRoomSilenced(View.User);
			// Room muting is locked while the user is silenced everywhere. The all-chat confirm
			// callback updates this flag whenever it changes that state.
			View.BlockRoomChatSwitcher.Interactable = (UserHelper.IsChatAllSilenced(View.User) == false);
			View.BlockRoomChatSwitcher.OnChanged += OnBlockRoomChatSwitcherChanged;
			View.BlockRoomChatSwitcherText.text = LocalizationService._("Salon Sohbeti Yasakla");

			View.BlockAllChatSwitcher.Checked = UserHelper.IsChatAllSilenced(View.User);
			View.BlockAllChatSwitcher.OnChanged += OnBlockAllChatSwitcherChanged;
			View.BlockAllChatSwitcherText.text = LocalizationService._("Tüm Sohbetleri Yasakla");

			View.ChipsAddButton.onClick.AddListener(OnChipsAddButtonClicked);
			View.ChipsAddButtonText.text = LocalizationService._("Uygula");
			View.ChipsAddLabel.text = string.Format("{0}:", LocalizationService._("Hediye Puan Ver"));
			View.ChipsAddInfoText.text = string.Format("({0})", LocalizationService._("Kullanıcı Puanına 20 bin ekler"));

			View.ChipsSetButton.onClick.AddListener(OnChipsSetButtonClicked);
			View.ChipsSetButtonText.text = LocalizationService._("Uygula");
			View.ChipsSetLabel.text = string.Format("{0}:", LocalizationService._("Puan Ver"));
			View.ChipsSetInfoText.text = string.Format("({0})", LocalizationService._("Kullanıcı Puanını 20 bin yapar"));

			View.TimeToggleTextTemporary.text = LocalizationService._("Geçici");
			View.TimeToggleTextDay.text = LocalizationService._n("{0} Gün", "{0} Gün", 1, 1);
			View.TimeToggleTextDay3.text = LocalizationService._n("{0} Gün", "{0} Gün", 3, 3);
			View.TimeToggleTextWeek.text = LocalizationService._n("{0} Hafta", "{0} Hafta", 1, 1);
			View.TimeToggleTextMonth.text = LocalizationService._n("{0} Ay", "{0} Ay", 1, 1);
			View.TimeToggleTextUndefined.text = LocalizationService._("Süresiz");
			View.TimeToggleTextIp.text = LocalizationService._("IP Adresini Banla");

			View.ReasonToggleTextBadWords.text = LocalizationService._("Küfür");
			View.ReasonToggleTextInsult.text = LocalizationService._("Hakaret");
			View.ReasonToggleTextPolitics.text = LocalizationService._("Siyaset");
			View.ReasonToggleTextOther.text = LocalizationService._("Diğer");

			View.BanButton.onClick.AddListener(OnBanButtonClicked);
			View.BanButtonText.text = LocalizationService._("Uygula");
		}

		void OnCloseButtonClicked()
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			ViewManagerService.Destroy(View);
		}

		void OnKickButtonClicked()
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			// The privilege is checked again at click time, so even with the section visible
			// nothing is sent unless the check passes now.
			if (PrivilegeCapabilities.CanKick(SmartFoxService.Me) == false)
				return;

			// The user is copied into a local so the Yes callback acts on the user who was shown
			// when the alert opened.
			User user = View.User;

			ShowAlert.Dispatch(new AlertVO
			{
				Text = LocalizationService._("{0} isimli oyuncuyu sistemden atmak istediğinize emin misiniz?", UserHelper.ScreenName(user)),
				Buttons = new[]
				{
					new AlertButtonVO
					{
						// Only this green button has an OnClicked callback; the red one carries
						// none, so declining sends no request.
						Color = AlertButtonVO.AlertButtonColor.Green,
						Text = LocalizationService._("Evet"),
						OnClicked = () => ProfileAdminService.Kick(user)
					},
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Red,
						Text = LocalizationService._("Hayır")
					}
				}
			});
		}
		
		void OnBlockRoomChatSwitcherChanged(bool isChecked)
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			if (PrivilegeCapabilities.CanMute(SmartFoxService.Me) == false)
				return;

			User user = View.User;

			ShowAlert.Dispatch(new AlertVO
			{
				Text = LocalizationService._("{0} isimli oyuncunun oda sohbeti ayarını değiştirmek istediğinize emin misiniz?", UserHelper.ScreenName(user)),
				Buttons = new[]
				{
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Green,
						Text = LocalizationService._("Evet"),
						OnClicked = () =>
						{
							// The switch changes only after confirmation and uses the flag read
							// before the request. For example, an unsilenced user ends up with the
							// switch checked.
							View.BlockRoomChatSwitcher.Checked = !UserHelper.IsChatRoomSilenced(user);
							// This reads the same pre-request flag: a silenced user gets None
							// and an unsilenced one gets Room.
							ProfileAdminService.Mute(user, UserHelper.IsChatRoomSilenced(user) ? MuteType.None : MuteType.Room);
						}
					},
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Red,
						Text = LocalizationService._("Hayır")
					}
				}
			});
		}

		void OnBlockAllChatSwitcherChanged(bool isChecked)
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			if (PrivilegeCapabilities.CanMute(SmartFoxService.Me) == false)
				return;

			User user = View.User;

			ShowAlert.Dispatch(new AlertVO
			{
				Text = LocalizationService._("{0} isimli oyuncunun tüm sohbetlerinin ayarını değiştirmek istediğinize emin misiniz?", UserHelper.ScreenName(user)),
				Buttons = new[]
				{
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Green,
						Text = LocalizationService._("Evet"),
						OnClicked = () =>
						{
							// When silenceAll is true, the request silences everything. When it is false,
							// it lifts the silence with None.
							bool silenceAll = (UserHelper.IsChatAllSilenced(user) == false);
							// Room muting becomes non-interactable while everything is silenced,
							// the same rule OnRegister applies.
							View.BlockAllChatSwitcher.Checked = silenceAll;
							View.BlockRoomChatSwitcher.Interactable = (silenceAll == false);
							ProfileAdminService.Mute(user, silenceAll ? MuteType.Everywhere : MuteType.None);
						}
					},
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Red,
						Text = LocalizationService._("Hayır")
					}
				}
			});
		}

		void OnChipsAddButtonClicked()
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			if (PrivilegeCapabilities.CanAddChip(SmartFoxService.Me) == false)
				return;

			User user = View.User;
			
			// AddChip receives only the user. The 20000 here appears only in the confirmation
			// text.
			ShowAlert.Dispatch(new AlertVO
			{
				Text = LocalizationService._("{0} isimli oyuncuya {1} chip eklemek istediğinize emin misiniz?", UserHelper.ScreenName(user), 20000.ToCasual()),
				Buttons = new[]
				{
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Green,
						Text = LocalizationService._("Evet"),
						OnClicked = () => ProfileAdminService.AddChip(user)
					},
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Red,
						Text = LocalizationService._("Hayır")
					}
				}
			});
		}
		
		void OnChipsSetButtonClicked()
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			if (PrivilegeCapabilities.CanSetChip(SmartFoxService.Me) == false)
				return;

			User user = View.User;

			// For example, a user with 25000 points gets an info alert with a single red button
			// and no request. A user with 5000 gets the confirmation that calls SetChip.
			if (UserHelper.Points(user) >= 20000)
			{
				ShowAlert.Dispatch(new AlertVO
				{
					Text = LocalizationService._("{0} isimli oyuncunun chipi zaten {1}!", UserHelper.ScreenName(user), UserHelper.Points(user).ToCasual()),
					Buttons = new[]
					{
						new AlertButtonVO
						{
							Color = AlertButtonVO.AlertButtonColor.Red,
							Text = LocalizationService._("Hayır")
						}
					}
				});
				return;
			}
			
			ShowAlert.Dispatch(new AlertVO
			{
				Text = LocalizationService._("{0} isimli oyuncunun chipini {1} yapmak istediğinize emin misiniz?", UserHelper.ScreenName(user), 20000.ToCasual()),
				Buttons = new[]
				{
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Green,
						Text = LocalizationService._("Evet"),
						OnClicked = () => ProfileAdminService.SetChip(user)
					},
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Red,
						Text = LocalizationService._("Hayır")
					}
				}
			});
		}

		void OnBanButtonClicked()
        {
			PlayAudio.Dispatch(Sounds.Instance.Click);

			if (PrivilegeCapabilities.CanBan(SmartFoxService.Me) == false)
				return;

			// FirstOrDefault yields null when a group has nothing selected. The check below then
			// returns with only the click sound played.
			Toggle timeToggle = View.TimeToggleGroup.ActiveToggles().FirstOrDefault();
			Toggle reasonToggle = View.ReasonToggleGroup.ActiveToggles().FirstOrDefault();

			if (timeToggle == null || reasonToggle == null)
				return;

			User user = View.User;
			// The ban time and reason are strings from a UIItemValue component on each chosen
			// toggle. The IP toggle is recognised by the value "ip".
			string duration = timeToggle.GetComponent<UIItemValue>().Value;
			string reason = reasonToggle.GetComponent<UIItemValue>().Value;
			bool ipBan = (duration == "ip");

			// An IP ban brings no numeric time of its own, so a fixed numeric string replaces "ip"
			// before parsing.
			if (ipBan)
				duration = "59999940";

			ShowAlert.Dispatch(new AlertVO
			{
				Text = LocalizationService._("{0} isimli oyuncuyu banlamak istediğinize emin misiniz?", UserHelper.ScreenName(user)),
				Buttons = new[]
				{
					new AlertButtonVO
					{
						// Prefixing "0" makes an empty value parse as 0. A value of "3" becomes
						// "03", which parses as 3.
						Color = AlertButtonVO.AlertButtonColor.Green,
						Text = LocalizationService._("Evet"),
						OnClicked = () => ProfileAdminService.Ban(user, int.Parse("0" + duration), reason, ipBan)
					},
					new AlertButtonVO
					{
						Color = AlertButtonVO.AlertButtonColor.Red,
						Text = LocalizationService._("Hayır")
					}
				}
			});
		}
	}
}
