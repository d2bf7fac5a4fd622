/*
 * Shows the marquee messages, verified or not, and lets the admin approve or delete each one.
 * Enabling the view shows the loading view, drops the listeners of any earlier request and fetches
 * the list. The reply removes the loading view, destroys every row in _rows and rebuilds the list.
 * Approve and delete report to VerifyMarqueeMessage with true or false and update only the clicked
 * row locally.
 */
using System.Collections.Generic;
using Assets.Core.AudioService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminMarqueeViewMediator : Mediator {

        [Inject]
        public AdminMarqueeView View { get; set; }

        [Inject]
        public IAdminService AdminService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        IPromise<ISFSObject> _promise;
        /// <summary>
        /// Every instantiated row, kept so a refresh can destroy the previous set; deleted rows are
        /// removed from it.
        /// </summary>
        List<AdminMarqueeListItem> _rows = new List<AdminMarqueeListItem>();

        public override void OnEnabled() {
            ViewManagerService.Get<LoadingView>();
            // Without this, a reply to an earlier enable could rebuild the list after the newer
            // request's reply.
            if (_promise != null) {
                _promise.RemoveAllListeners();
            }
            _promise = AdminService.GetMarqueeMessages();
            _promise.Then(OnMarqueeMessages);
        }

        void OnMarqueeMessages(ISFSObject obj) {
            ViewManagerService.Destroy<LoadingView>();
            foreach (AdminMarqueeListItem row in _rows) {
                Object.DestroyImmediate(row.gameObject);
            }
            _rows.Clear();
            ISFSArray arr = obj.GetSFSArray("m");
            for (int i = 0; i < arr.Size(); i++) {
                ISFSObject msg = arr.GetSFSObject(i);
                int id = msg.GetInt("id");
                string username = msg.GetUtfString("un");
                string text = msg.GetUtfString("m");
                string date = msg.GetUtfString("d");
                // A v of 1 marks an already verified message, and its approve button is hidden.
                bool verified = msg.GetInt("v") == 1;
                GameObject row = Object.Instantiate(View.ListItemPrefab);
                AdminMarqueeListItem rowComp = row.GetComponent<AdminMarqueeListItem>();
                rowComp.Text.text = string.Format("{0}: {1}", username, text);
                rowComp.DateText.text = date;
                rowComp.ApproveButton.gameObject.SetActive(!verified);
                // id and rowComp are declared inside the loop, so each listener acts on its own
                // row and message.
                rowComp.ApproveButton.onClick.AddListener(() => {
                    OnApproveButtonClicked(rowComp, id);
                });
                rowComp.DeleteButton.onClick.AddListener(() => {
                    OnDeleteButtonClicked(rowComp, id);
                });
                _rows.Add(rowComp);
                row.GetComponent<RectTransform>().SetParent(View.Scroller.content, false);
            }
        }

        void OnApproveButtonClicked(AdminMarqueeListItem row, int id) {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            // Only the approve button is hidden; the row stays in the list.
            row.ApproveButton.gameObject.SetActive(false);
            AdminService.VerifyMarqueeMessage(id, true);
        }

        void OnDeleteButtonClicked(AdminMarqueeListItem row, int id) {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            // Removing the row from _rows before destroying it keeps the next refresh from
            // touching a destroyed object.
            _rows.Remove(row);
            Object.DestroyImmediate(row.gameObject);
            AdminService.VerifyMarqueeMessage(id, false);
        }

    }
}
