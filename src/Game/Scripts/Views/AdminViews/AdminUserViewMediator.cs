/*
 * Looks up one user's admin details by name and shows them in labels. A click on the list button
 * checks the input field and shows a one-button alert if it is empty. Otherwise it disables the
 * button for three seconds, resets every label to a placeholder, detaches the handler from any
 * earlier request, and asks AdminService for the details. When the promise resolves, OnUserDetails
 * fills the online, ban and description labels. _promise and _username carry state from the click
 * to the reply.
 */
using Assets.Game.Scripts.Signals;
using DG.Tweening;
using Sfs2X.Entities.Data;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.Game.Scripts.Views.AdminViews
{
    internal class AdminUserViewMediator : Mediator
    {

        [Inject]
        public AdminUserView View { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public IAdminService AdminService { get; set; }

        /// <summary>
        /// Promise of the latest lookup, kept so that the next click can detach its listeners
        /// before a new request replaces it.
        /// </summary>
        private IPromise<ISFSObject> _promise;
        /// <summary>
        /// Name captured when the request is sent; OnUserDetails reads it for the description.
        /// </summary>
        private string _username;

        public override void OnRegister()
        {
            // The placeholders set below are what the panel shows before any lookup, and for any
            // field the reply leaves unset.
            View.ListButton.onClick.AddListener(OnListButtonClicked);

            View.OnlineText.text = "-";
            View.BanText.text = "-";
            View.LastBannerText.text = "-";
            View.LastUnBannerText.text = "-";
            View.UnBanDateText.text = "-";
            View.BanDateText.text = "-";
            View.DescriptionText.text = string.Empty;
        }

        private void OnListButtonClicked()
        {
            var username = View.UsernameInputField.text;
            // Null or empty input sends no request; only the alert is shown.
            if (string.IsNullOrEmpty(username))
            {
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = "Bilgileri listelenecek kullanıcı adını girmelisiniz.",
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = "KAPAT"
                        }
                    }
                });
                return;
            }

            // Prevent spam
            View.ListButton.interactable = false;
            // The button is re-enabled after three seconds whether or not a reply has come.
            DOVirtual.DelayedCall(3, () => View.ListButton.interactable = true);

            // Clearing before the request keeps the previous user's data from showing while the
            // new reply is pending.
            View.OnlineText.text = "-";
            View.BanText.text = "-";
            View.LastBannerText.text = "-";
            View.LastUnBannerText.text = "-";
            View.UnBanDateText.text = "-";
            View.BanDateText.text = "-";
            View.DescriptionText.text = string.Empty;

            // Null on the first lookup; otherwise it detaches the earlier handler so a late reply
            // to it does not run OnUserDetails.
            if (_promise != null)
            {
                _promise.RemoveAllListeners();
            }

            _username = username;
            _promise = AdminService.GetUserDetails(username);
            // Only a success handler is attached, so if the request fails the labels stay "-".
            _promise.Then(OnUserDetails);
        }

        private void OnUserDetails(ISFSObject obj)
        {
            var isOnline = obj.GetBool("isOnline");
            View.OnlineText.text = isOnline ? "Çevrimiçi" : "Çevrimdışı";
            View.BanText.text = obj.GetBool("isBanned") ? "Banlı!" : "Banlı değil.";

            var banList = obj.GetSFSArray("banList");
            // Entries are read in order and each one overwrites the ban or unban labels, so the
            // last of each kind wins. For example, ban A, unban B, ban C leaves the ban label at C
            // and the unban label at B. A kind with no entries keeps "-".
            for (var i = 0; i < banList.Size(); i++)
            {
                var banObj = banList.GetSFSObject(i);
                var isBan = banObj.GetBool("isBan");
                if (isBan)
                {
                    View.LastBannerText.text = banObj.GetUtfString("name");
                    View.BanDateText.text = banObj.GetUtfString("date");
                }
                else
                {
                    View.LastUnBannerText.text = banObj.GetUtfString("name");
                    View.UnBanDateText.text = banObj.GetUtfString("date");
                }
            }

            // The name is the one that was looked up, not the field's text at reply time.
            View.DescriptionText.text = $"\"{_username}\" rumuzlu kullanıcının\nson görüldüğü IP adres: {obj.GetUtfString("ip")}, Şuanda: {(isOnline ? "Çevrimiçi" : "Çevrimdışı")}";
        }
    }
}
