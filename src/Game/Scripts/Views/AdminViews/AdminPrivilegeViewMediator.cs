/*
 * Sets a named user's privilege level. The apply button checks that a name and a level toggle are
 * given, then parses the toggle's value and sends both to AdminService.UpdatePrivilegeLevel.
 */
using System.Linq;
using System;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminPrivilegeViewMediator : Mediator {

        [Inject]
        public AdminPrivilegeView View { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public IAdminService AdminService { get; set; }

        public override void OnRegister() {
            View.ApplyButton.onClick.AddListener(OnApplyButtonClicked);
        }

        void OnApplyButtonClicked() {
            string error = string.Empty;
            string username = View.UsernameInputField.text;
            if (string.IsNullOrEmpty(username)) {
                error += "Kullanıcı adı girmelisiniz.\n";
            }

            if (View.LevelToggleGroup.ActiveToggles().FirstOrDefault() == null) {
                error += "Seviye seçmelisiniz.\n";
            }

            // Both missing inputs are gathered into one alert, and Trim removes the trailing
            // newline.
            if (!string.IsNullOrEmpty(error)) {
                ShowAlert.Dispatch(new AlertVO() {
                    Text = error.Trim(),
                    Buttons = new[] {
                        new AlertButtonVO() {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }

            // The leading zero turns an empty value into 0 and leaves digits unchanged; for
            // example, "3" becomes "03" and parses to 3. A non-digit value makes int.Parse throw.
            int level = int.Parse("0" + View.LevelToggleGroup.ActiveToggles().FirstOrDefault().GetComponent<UIExtensions.UIItemValue>().Value);
            // A timer re-enables the button after three seconds, regardless of the server's
            // answer.
            View.ApplyButton.interactable = false;
            DOVirtual.DelayedCall(3f, () => {
                View.ApplyButton.interactable = true;
            });

            AdminService.UpdatePrivilegeLevel(username, level);
        }

    }
}
