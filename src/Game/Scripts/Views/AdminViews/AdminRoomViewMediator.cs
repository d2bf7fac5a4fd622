/*
 * Binds the room moderation controls to AdminService. OnRegister seeds both switchers from the
 * current chat and visibility state, then attaches handlers that forward each change. It shows the
 * visibility and bulk unban sections only when PrivilegeCapabilities.IsRoot is true for
 * SmartFoxService.Me. Each action plays a click sound before calling the service.
 */
using Assets.Core.AudioService.Signals;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminRoomViewMediator : Mediator {

        [Inject]
        public AdminRoomView View { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public IAdminService AdminService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        public override void OnRegister() {
            // Checked is set before the handlers are attached, so these starting values do not
            // reach them as changes.
            View.RoomChatEnabledSwitcher.Checked = AdminService.GetRoomChatActive();
            // The switcher means hidden, so it is checked whenever Settings.Visible is anything
            // but 1.
            View.HideFromListsSwitcher.Checked = !(SmartFoxService.Settings.Visible == 1);
            View.DeleteRoomChatButton.onClick.AddListener(OnDeleteRoomChatButtonClicked);
            View.RoomChatEnabledSwitcher.OnChanged += OnRoomChatEnabledSwitcher;
            View.HideFromListsSwitcher.OnChanged += OnHideFromListsSwitcher;

            View.UnBanButton.onClick.AddListener(OnUnBanButtonClicked);

            View.HideFromListsContainer.SetActive(PrivilegeCapabilities.IsRoot(SmartFoxService.Me));
            View.BulkUnbanContainer.SetActive(PrivilegeCapabilities.IsRoot(SmartFoxService.Me));
        }

        void OnDeleteRoomChatButtonClicked() {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            AdminService.ClearRoomChat();
        }

        void OnRoomChatEnabledSwitcher(bool status) {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            AdminService.SetRoomChatActive(status);
        }

        /// <summary>
        /// The argument is the switcher's checked state, which means hidden, so it is inverted;
        /// checked true sends SetVisible(false).
        /// </summary>
        void OnHideFromListsSwitcher(bool visible) {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            AdminService.SetVisible(!visible);
        }

        void OnUnBanButtonClicked() {
            // The click plays even when validation then rejects an empty name.
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            string username = View.AdminUsernameInputField.text;
            if (string.IsNullOrEmpty(username)) {
                ShowAlert.Dispatch(new AlertVO() {
                    Text = "Admin adı girmelisiniz.",
                    Buttons = new[] {
                        new AlertButtonVO() {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }

            // A timer unlocks the button after three seconds, independent of the server's
            // response.
            View.UnBanButton.interactable = false;
            DOVirtual.DelayedCall(3f, () => {
                View.UnBanButton.interactable = true;
            });

            AdminService.BulkUnban(username);
        }

    }
}
