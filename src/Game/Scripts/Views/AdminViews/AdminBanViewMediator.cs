/*
 * Lets an admin ban or unban an account by name. Either button validates its inputs, locks both
 * buttons for five seconds and asks AdminService for the accounts matching that name. ListUsers
 * turns the reply into a picker of rows, or goes straight to UserSelected when exactly one match
 * with an id comes back. UserSelected closes the picker and shows a yes/no alert, and only its yes
 * button calls ProfileAdminService.Ban. Picker rows are destroyed whenever the picker closes, a
 * new search starts, or the view is enabled or disabled.
 */
using System;
using System.Linq;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.AdminViews.AdminBanViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminBanViewMediator : Mediator {

        [Inject]
        public AdminBanView View { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public IAdminService AdminService { get; set; }

        [Inject]
        public IProfileAdminService ProfileAdminService { get; set; }

        /// <summary>
        /// Hides the picker at start so it only appears after ListUsers opens it.
        /// </summary>
        public override void OnRegister() {
            View.UserSelector.SetActive(false);
            View.BanButton.onClick.AddListener(OnBanButtonClicked);
            View.UnBanButton.onClick.AddListener(OnUnBanButtonClicked);
            View.UserSelectorCloseButton.onClick.AddListener(OnUserSelectorCloseButtonClicked);
        }

        void OnUserSelectorCloseButtonClicked() {
            View.UserSelector.SetActive(false);
            CleanUpUserSelector();
        }

        /// <summary>
        /// Resetting on both enable and disable keeps rows from an earlier visit from reappearing
        /// when the admin returns to this view.
        /// </summary>
        public override void OnEnabled() {
            OnUserSelectorCloseButtonClicked();
        }

        public override void OnDisabled() {
            OnUserSelectorCloseButtonClicked();
        }

        /// <summary>
        /// Validation messages are appended instead of returning early, so one alert lists every
        /// missing input; for example, an empty name and no duration give two lines.
        /// </summary>
        void OnBanButtonClicked() {
            string error = string.Empty;
            string username = View.BanInputField.text;
            string reason = View.BanReasonInputField.text;
            if (string.IsNullOrEmpty(username)) {
                error += "Kullanıcı adı girmelisiniz.\n";
            }

            if (string.IsNullOrEmpty(reason)) {
                error += "Sebep girmelisiniz.\n";
            }

            if (View.BanDurationToggleGroup.ActiveToggles().FirstOrDefault() == null) {
                error += "Banlama süresi seçmelisiniz.\n";
            }

            // Trim drops the trailing newline left by the last appended message.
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

            // The check above guarantees an active toggle here, and its UIItemValue string is the
            // duration that UserSelected later parses.
            string duration = View.BanDurationToggleGroup.ActiveToggles().FirstOrDefault().GetComponent<UIExtensions.UIItemValue>().Value;
            // Both buttons stay locked for a fixed five seconds whatever the server does, because
            // the timer re-enables them, not the reply.
            View.BanButton.interactable = View.UnBanButton.interactable = false;
            DOVirtual.DelayedCall(5f, () => {
                View.BanButton.interactable = View.UnBanButton.interactable = true;
            });
            CleanUpUserSelector();
            // The closure carries duration and reason, so they still reach the confirmation when
            // the picker sits between the search and the choice.
            AdminService.ListUsersWithSameName(username).Then(delegate(ISFSObject obj) {
                ListUsers(obj, true, duration, reason);
            });
        }

        /// <summary>
        /// Unbanning needs only a name, so ListUsers gets ban false and no duration or reason.
        /// </summary>
        void OnUnBanButtonClicked() {
            string username = View.UnBanInputField.text;
            if (string.IsNullOrEmpty(username)) {
                ShowAlert.Dispatch(new AlertVO() {
                    Text = "Kullanıcı adı girmelisiniz.",
                    Buttons = new[] {
                        new AlertButtonVO() {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }
            View.BanButton.interactable = View.UnBanButton.interactable = false;
            DOVirtual.DelayedCall(5f, () => {
                View.BanButton.interactable = View.UnBanButton.interactable = true;
            });
            CleanUpUserSelector();
            AdminService.ListUsersWithSameName(username).Then(delegate(ISFSObject obj) {
                ListUsers(obj, false);
            });
        }

        /// <summary>
        /// Walks the children from last to first because DestroyImmediate detaches each one at
        /// once; counting upward would shift the indices and skip every other row.
        /// </summary>
        void CleanUpUserSelector() {
            for (int i = View.UserSelectorScroller.content.childCount - 1; i >= 0; i--) {
                Transform child = View.UserSelectorScroller.content.GetChild(i);
                if (child == null || child.gameObject == null) {
                    continue;
                }
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }

        void ListUsers(ISFSObject obj, bool ban = true, string duration = null, string reason = null) {
            // Clears again because another reply may have filled the picker meanwhile, so only the
            // latest reply's rows remain. An empty or missing userList gives a not-found alert and
            // builds no rows.
            CleanUpUserSelector();
            ISFSArray userList = obj.GetSFSArray("userList");
            if (userList == null || userList.Size() == 0) {
                ShowAlert.Dispatch(new AlertVO() {
                    Text = "Kullanıcı bulunamadı.",
                    Buttons = new[] {
                        new AlertButtonVO() {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }
            // With exactly one match that has an id the picker is skipped and the confirmation
            // opens directly.
            if (userList.Size() == 1 && !string.IsNullOrEmpty(userList.GetSFSObject(0).GetUtfString("id"))) {
                UserSelected(userList.GetSFSObject(0), ban, duration, reason);
                return;
            }
            // Entries without an id are skipped and can never be selected; if every entry lacks
            // one, the picker opens empty.
            for (int i = 0; i < userList.Size(); i++) {
                ISFSObject user = userList.GetSFSObject(i);
                if (string.IsNullOrEmpty(user.GetUtfString("id"))) {
                    continue;
                }
                GameObject row = UnityEngine.Object.Instantiate(View.UserSelectorRowPrefab);
                AdminBanListItem rowComponent = row.GetComponent<AdminBanListItem>();
                rowComponent.User = user;
                rowComponent.NameText.text = user.GetUtfString("name");
                rowComponent.PointsText.text = user.GetInt("score").ToString();
                rowComponent.DateText.text = user.GetUtfString("date");
                // user is declared inside the loop, so each row's listener captures its own record
                // and not the last one.
                rowComponent.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                    UserSelected(user, ban, duration, reason);
                });
                row.GetComponent<RectTransform>().SetParent(View.UserSelectorScroller.content, false);
            }
            View.UserSelector.SetActive(true);
        }

        /// <summary>
        /// Closing the picker first destroys all rows, including the one whose button was just
        /// pressed, before the alert appears.
        /// </summary>
        void UserSelected(ISFSObject user, bool ban = true, string duration = null, string reason = null) {
            OnUserSelectorCloseButtonClicked();
            ShowAlert.Dispatch(new AlertVO() {
                Text = string.Format("{0} isimli kullanıcıyı {1} istediğinize emin misiniz?", user.GetUtfString("name"), ban ? "banlamak" : "banını açmak"),
                Buttons = new[] {
                    new AlertButtonVO() {
                        Color = AlertButtonVO.AlertButtonColor.Green,
                        Text = "EVET",
                        OnClicked = () => {
                            if (ban) {
                                // A leading zero is prefixed before parsing, so an empty or null
                                // duration becomes 0, and the result is raised to at least 60. For
                                // example, "30" gives 30 and becomes 60, while "1440" stays 1440.
                                // A value with non-digits makes int.Parse throw.
                                ProfileAdminService.Ban(user.GetUtfString("id"), Mathf.Max(60, int.Parse("0" + duration)), reason, false);
                            } else {
                                // Unban reuses Ban with zero duration and an empty reason; the
                                // final false is what separates these calls from the IP screen's
                                // calls, which pass true.
                                ProfileAdminService.Ban(user.GetUtfString("id"), 0, string.Empty, false);
                            }
                        }
                    }, new AlertButtonVO() {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = "HAYIR"
                    }
                }
            });
        }

    }
}
