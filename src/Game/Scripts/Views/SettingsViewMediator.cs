/*
 * Drives the settings screen. On register it loads server-side settings from the SmartFox service
 * and local music and vibration flags from persistence into the switches, wires the color buttons
 * and localizes every label. Switch changes stay in the view until the back button writes them all
 * back, saves the server settings, stores the local flags, sets the master volume and destroys the
 * view. Color choices go into the settings object at click time but are saved only with the rest
 * on back. The color picker and hide-from-lists option are gated on VIP status, and non-VIP users
 * get a purchase alert.
 */
using Assets.Core.AudioService.Models.Interfaces;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.SettingsViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class SettingsViewMediator : Mediator
    {
        [Inject]
        public SettingsView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public IAudioModel AudioModel { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }

        public override void OnRegister()
        {
            View.BackButton.onClick.AddListener(OnBackButtonClicked);

            View.ColorPickerContainer.onClick.AddListener(OnColorPickerContainerClicked);
            View.ColorsButton.onClick.AddListener(OnColorsButtonClicked);

            foreach (var button in View.NickColorButtons)
            {
                // The foreach variable is fresh per iteration, so each listener passes its own
                // button.
                button.GetComponent<Button>().onClick.AddListener(() => OnNickColorChanged(button));

                // An exact string compare against HexValue's uppercase #RRGGBB form picks the
                // selected button; when none matches, the indicator stays where the scene placed
                // it.
                if (button.HexValue == SmartFoxService.Settings.NickColor)
                {
                    // SetParent with false keeps the indicator's local offset, so it sits at the
                    // same spot relative to whichever button it moves under.
                    View.NickColorSelectIndicator.GetComponent<RectTransform>().SetParent(button.GetComponent<RectTransform>(), false);
                }
            }

            foreach (var button in View.TextColorButtons)
            {
                button.GetComponent<Button>().onClick.AddListener(() => OnTextColorChanged(button));

                if (button.HexValue == SmartFoxService.Settings.Color)
                {
                    View.TextColorSelectIndicator.GetComponent<RectTransform>().SetParent(button.GetComponent<RectTransform>(), false);
                }
            }

            View.InvitesSwitcher.Checked = SmartFoxService.Settings.Invitation == 1;
            View.PrivateChatSwitcher.Checked = SmartFoxService.Settings.PrivateChat == 1;
            View.SoundsSwitcher.Checked = SmartFoxService.Settings.Sound == 1;
            View.ChatBubblesSwitcher.Checked = SmartFoxService.Settings.ChatBaloons == 1;
            // Hide-from-lists is the inverse of Visible, so Visible 0 turns the switch on.
            View.HideFromListsSwitcher.Checked = SmartFoxService.Settings.Visible == 0;
            // Music and vibration are stored only on the device and default to on (1) when never
            // stored.
            View.MusicSwitcher.Checked = PersistenceService.GetInt("music", 1) == 1;
            View.VibrationSwitcher.Checked = PersistenceService.GetInt("vibration", 1) == 1;
            // Non-VIP users get a non-interactable switch, and the click handler repeats the VIP
            // check.
            View.HideFromListsSwitcher.Interactable = UserHelper.IsVIP(SmartFoxService.Me);
            View.HideFromListsSwitcher.OnClicked += OnHideFromListsSwitcherClicked;

            // Labels are set from localization keys each time the screen registers.
            View.TitleText.text = LocalizationService._("Ayarlar");
            View.InvitesText.text = LocalizationService._("davetler");
            View.PrivateChatText.text = LocalizationService._("özel sohbet");
            View.SoundsText.text = LocalizationService._("sesler");
            View.ChatBubblesText.text = LocalizationService._("sohbet balonları");
            View.VibrationText.text = LocalizationService._("titreşim");
            View.HideFromListsText.text = LocalizationService._("listeden gizlen");
            View.MusicsText.text = LocalizationService._("müzik");
            View.ColorsText.text = LocalizationService._("Nick ve Yazı Rengi");
            View.ColorsButtonText.text = LocalizationService._("SEÇ");
            View.NickColorText.text = LocalizationService._("Nick Rengi");
            View.TextColorText.text = LocalizationService._("Yazı Rengi");
        }

        private void OnHideFromListsSwitcherClicked()
        {
            // Acts only for non-VIP users, offering to open the purchase view; for VIP users the
            // toggle itself is the change, and it is read on back.
            if (UserHelper.IsVIP(SmartFoxService.Me) == false)
            {
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Bu özelliği kullanabilmek için VIP üyelik satın almalısınız."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("KAPAT")
                        },
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Green,
                            Text = LocalizationService._("SATIN AL"),
                            OnClicked = () =>
                            {
                                ViewManagerService.Create<PurchaseView>();
                            }
                        }
                    }
                });
            }
        }

        private void OnNickColorChanged(SettingsColorButtonView button)
        {
            View.NickColorSelectIndicator.GetComponent<RectTransform>().SetParent(button.GetComponent<RectTransform>(), false);
            // Stored immediately in the settings object, but sent only by SaveSettings when the
            // back button is pressed.
            SmartFoxService.Settings.NickColor = button.HexValue;

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnTextColorChanged(SettingsColorButtonView button)
        {
            View.TextColorSelectIndicator.GetComponent<RectTransform>().SetParent(button.GetComponent<RectTransform>(), false);
            SmartFoxService.Settings.Color = button.HexValue;

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnBackButtonClicked()
        {
            // Switch states become the 1/0 integers the settings use, with Visible inverted again.
            SmartFoxService.Settings.Invitation = View.InvitesSwitcher.Checked ? 1 : 0;
            SmartFoxService.Settings.PrivateChat = View.PrivateChatSwitcher.Checked ? 1 : 0;
            SmartFoxService.Settings.Sound = View.SoundsSwitcher.Checked ? 1 : 0;
            SmartFoxService.Settings.ChatBaloons = View.ChatBubblesSwitcher.Checked ? 1 : 0;
            SmartFoxService.Settings.Visible = View.HideFromListsSwitcher.Checked ? 0 : 1;
            SmartFoxService.SaveSettings();

            PersistenceService.SetInt("music", View.MusicSwitcher.Checked ? 1 : 0);
            PersistenceService.SetInt("vibration", View.VibrationSwitcher.Checked ? 1 : 0);

            // The sounds switch also drives the master volume: checked gives 1, and unchecked
            // mutes with 0.
            AudioModel.MasterVolume = View.SoundsSwitcher.Checked ? 1 : 0;
            PlayAudio.Dispatch(Sounds.Instance.Click);

            // Destroying comes last so every value above is read from the still-alive view.
            ViewManagerService.Destroy(View);
        }

        private void OnColorPickerContainerClicked()
        {
            // Clicking the picker container closes it: it fades out over 0.5 seconds and is
            // deactivated only when the fade completes.
            View.ColorPickerContainer.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
            {
                View.ColorPickerContainer.gameObject.SetActive(false);
            });

            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnColorsButtonClicked()
        {
            // The click sound plays before the VIP check, so it sounds for both the alert and the
            // picker.
            PlayAudio.Dispatch(Sounds.Instance.Click);

            if (UserHelper.IsVIP(SmartFoxService.Me) == false)
            {
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Bu özelliği kullanabilmek için VIP üyelik satın almalısınız."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("KAPAT")
                        },
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Green,
                            Text = LocalizationService._("SATIN AL"),
                            OnClicked = () =>
                            {
                                ViewManagerService.Create<PurchaseView>();
                            }
                        }
                    }
                });
                return;
            }

            // Alpha goes to 0 before activation so the container doesn't flash fully visible
            // before the 0.5-second fade-in.
            View.ColorPickerContainer.GetComponent<CanvasGroup>().alpha = 0;
            View.ColorPickerContainer.gameObject.SetActive(true);
            View.ColorPickerContainer.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        }
    }
}
