/*
 * Lists the account names that share a searched user's IP and bans or unbans that user, passing
 * true as Ban's last argument. A search clears _id, the rows and the description, disables ban and
 * unban, and keeps the returned promise in _promise. OnUserListReceived then fills the rows and
 * label, enables the buttons and stores the reply's id in _id. Ban and unban act on _id alone, so
 * they refuse until a reply for the current search has arrived.
 */
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using DG.Tweening;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminIPBanViewMediator : Mediator {

        [Inject]
        public AdminIPBanView View { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public IAdminService AdminService { get; set; }

        [Inject]
        public IProfileAdminService ProfileAdminService { get; set; }

        /// <summary>
        /// Id from the latest reply; when null or empty, no listing has completed, and that is what
        /// the ban buttons check.
        /// </summary>
        string _id;
        /// <summary>
        /// Name captured when the search started, shown in the description label.
        /// </summary>
        string _username;
        /// <summary>
        /// Pending search request, kept so that its listeners can be dropped when a newer search
        /// starts.
        /// </summary>
        IPromise<ISFSObject> _promise;

        public override void OnRegister() {
            View.ListButton.onClick.AddListener(OnListButtonClicked);
            View.BanButton.onClick.AddListener(OnBanButtonClicked);
            View.UnBanButton.onClick.AddListener(OnUnBanButtonClicked);

            // Ban and unban stay disabled until a listing reply arrives.
            View.BanButton.interactable = View.UnBanButton.interactable = false;
            View.DescriptionText.text = string.Empty;
        }

        void OnListButtonClicked() {
            string username = View.SearchInputField.text;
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
            // Cleared before the request, so a ban click during the wait fails validation instead
            // of acting on the previous user.
            _id = null;
            View.ListButton.interactable = false;
            DOVirtual.DelayedCall(3f, () => {
                View.ListButton.interactable = true;
            });
            // Removing the old promise's listeners stops a slow earlier reply from filling the
            // list or setting _id after a newer search.
            if (_promise != null) {
                _promise.RemoveAllListeners();
            }
            View.BanButton.interactable = View.UnBanButton.interactable = false;
            View.DescriptionText.text = string.Empty;
            // Destroys from last to first because DestroyImmediate detaches each child at once.
            for (int i = View.Scroller.content.childCount - 1; i >= 0; i--) {
                Debug.Log(i);
                Object.DestroyImmediate(View.Scroller.content.GetChild(i).gameObject);
            }
            _username = username;
            _promise = AdminService.ListUsersWithSameIP(username);
            _promise.Then(OnUserListReceived);
        }

        void OnUserListReceived(ISFSObject obj) {
            // The label names the user that was searched, not the field's text at reply time.
            View.DescriptionText.text = string.Format("\"{0}\" rumuzlu kullanıcının\nson görüldüğü IP adresi: {1}, Şuanda: {2}", _username, obj.GetUtfString("ip"), obj.GetBool("isOnline") ? "Çevrimiçi" : "Çevrimdışı");
            View.BanButton.interactable = View.UnBanButton.interactable = true;
            string[] userNames = obj.GetUtfStringArray("userList");
            foreach (string name in userNames) {
                GameObject row = Object.Instantiate(View.ListItemPrefab);
                row.GetComponent<TextMeshProUGUI>().text = name;
                row.GetComponent<RectTransform>().SetParent(View.Scroller.content, false);
            }
            _id = obj.GetUtfString("id");
        }

        void OnBanButtonClicked() {
            if (string.IsNullOrEmpty(_id)) {
                ShowAlert.Dispatch(new AlertVO() {
                    Text = "Önce kullanıcıları listelemelisiniz.",
                    Buttons = new[] {
                        new AlertButtonVO() {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }
            // Sends the fixed duration and reason shown here straight away; unlike the name-based
            // ban screen, this screen shows no confirmation alert.
            ProfileAdminService.Ban(_id, 59999940, "YOK", true);
        }

        void OnUnBanButtonClicked() {
            if (string.IsNullOrEmpty(_id)) {
                ShowAlert.Dispatch(new AlertVO() {
                    Text = "Önce kullanıcıları listelemelisiniz.",
                    Buttons = new[] {
                        new AlertButtonVO() {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }
            // Unban uses zero duration and an empty reason, with the same final true as the ban.
            ProfileAdminService.Ban(_id, 0, string.Empty, true);
        }

    }
}
