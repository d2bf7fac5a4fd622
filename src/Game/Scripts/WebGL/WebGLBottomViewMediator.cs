/*
 * Drives a bottom panel with two tabs, a points-sorted leaderboard and a friends list, each
 * rebuilt from scratch by instantiating ListItemPrefab rows. OnRegister subscribes to the SmartFox
 * leaderboard and friends signals, wires the tab and invite buttons, builds both lists, and then
 * selects the leaderboard tab. OnRemove drops only the signal listeners. Each update signal
 * ignores its payload and re-reads the service. After the friends rows, a Facebook Graph call
 * appends invitable friends to the same scroller, numbered after them.
 */
using System;
using System.Collections.Generic;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.WebGL.BottomViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
    class WebGLBottomViewMediator : Mediator
    {
        #region Properties

        [Inject]
        public WebGLBottomView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ILeaderboardService LeaderboardService { get; set; }

        [Inject]
        public IFriendsService FriendsService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public SmartFoxLeaderboardUpdatedSignal SmartFoxLeaderboardUpdated { get; set; }
        [Inject]
        public SmartFoxFriendsUpdatedSignal SmartFoxFriendsUpdated { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        #endregion

        #region Mediator Methods

        public override void OnRegister()
        {
            SmartFoxLeaderboardUpdated.AddListener(OnSmartFoxLeaderboardUpdated);
            SmartFoxFriendsUpdated.AddListener(OnSmartFoxFriendsUpdated);

            View.Top25Button.onClick.AddListener(OnTop25ButtonClicked);
            View.FriendsButton.onClick.AddListener(OnFriendsButtonClicked);
            View.InviteButton.onClick.AddListener(OnInviteButtonClicked);

            UpdateLeaderboard();
            UpdateFriends();

            View.InviteButtonText.text = LocalizationService._("Davet Et");
            View.WinText.text = LocalizationService._("Kazan");

            // Selecting the tab here also plays the click sound once on registration.
            OnTop25ButtonClicked();
        }

        public override void OnRemove()
        {
            SmartFoxLeaderboardUpdated.RemoveListener(OnSmartFoxLeaderboardUpdated);
            SmartFoxFriendsUpdated.RemoveListener(OnSmartFoxFriendsUpdated);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The pushed array is not used; the list is re-read from LeaderboardService.
        /// </summary>
        private void OnSmartFoxLeaderboardUpdated(LeaderboardItemHelper[] obj)
        {
            UpdateLeaderboard();
        }

        private void OnSmartFoxFriendsUpdated(FriendHelper[] obj)
        {
            UpdateFriends();
        }

        #endregion

        #region Helpers

        private void UpdateLeaderboard()
        {
            // Object.Destroy takes effect at the end of the frame, so childCount and the child
            // indices stay valid while this loop runs.
            for (var i = View.Top25Scroller.content.childCount - 1; i >= 0; i--)
                Destroy(View.Top25Scroller.content.GetChild(i).gameObject);

            var top25 = new List<IBasicProfileInfo>(LeaderboardService.GetLeaderboard());
            // Negating CompareTo sorts by Points descending, so 10, 50, 30 becomes 50, 30, 10 with
            // Order 1, 2, 3. List.Sort is unstable, so rows with equal points may swap places
            // between rebuilds.
            top25.Sort((a, b) => a.Points.CompareTo(b.Points) * -1);
            for (var i = 0; i < top25.Count; i++)
            {
                var item = UnityEngine.Object.Instantiate(View.ListItemPrefab);
                var comp = item.GetComponent<WebGLBottomListItemView>();
                comp.Order = i + 1;
                comp.IsLeaderboardItem = true;
                comp.Item = top25[i];
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                comp.GetComponent<RectTransform>().SetParent(View.Top25Scroller.content, false);
            }
        }

        private void UpdateFriends()
        {
            for (var i = View.FriendsScroller.content.childCount - 1; i >= 0; i--)
                Destroy(View.FriendsScroller.content.GetChild(i).gameObject);

            var friends = new List<IBasicProfileInfo>(FriendsService.GetFriends());
            friends.Sort((a, b) => a.Points.CompareTo(b.Points) * -1);
            for (var i = 0; i < friends.Count; i++)
            {
                var item = UnityEngine.Object.Instantiate(View.ListItemPrefab);
                var comp = item.GetComponent<WebGLBottomListItemView>();
                comp.Order = i + 1;
                comp.IsLeaderboardItem = false;
                comp.Item = friends[i];
                comp.GetComponent<RectTransform>().SetParent(View.FriendsScroller.content, false);
            }

            // Invitable entries continue the numbering, so with 3 friends they get Order 4, 5 and
            // so on.
            AddFacebookInvitableFriends(friends.Count);
        }

        #endregion

        #region Event Handlers

        private void OnTop25ButtonClicked()
        {
            View.Top25Button.GetComponent<Image>().sprite = View.ButtonActive;
            View.FriendsButton.GetComponent<Image>().sprite = View.ButtonDeactive;
            View.FriendsScroller.gameObject.SetActive(false);
            View.Top25Scroller.gameObject.SetActive(true);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        private void OnFriendsButtonClicked()
        {
            View.FriendsButton.GetComponent<Image>().sprite = View.ButtonActive;
            View.Top25Button.GetComponent<Image>().sprite = View.ButtonDeactive;
            View.Top25Scroller.gameObject.SetActive(false);
            View.FriendsScroller.gameObject.SetActive(true);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        /// <summary>
        /// Requests up to 25 invitable friends from the Graph API and appends a row for each to the
        /// friends scroller. Nothing happens unless Facebook is initialized and logged in, and the
        /// response arrives later through the callback.
        /// </summary>
        private void AddFacebookInvitableFriends(int lastIndex = 0)
        {
            if (!FB.IsInitialized || !FB.IsLoggedIn)
                return;

            const string FIELDS = "me/invitable_friends?fields=middle_name,name,picture.type(normal)&limit=25";

            FB.API(FIELDS,
                   HttpMethod.GET,
                   result =>
                   {
                       // An empty raw response ends the callback without adding any rows.
                       if (string.IsNullOrEmpty(result.RawResult))
                           return;

                       var items = result.ResultDictionary["data"] as List<object>;
                       // Each entry carries an id, a name and a nested picture.data.url, all read
                       // here by direct casts.
                       foreach (Dictionary<string, object> item in items)
                       {
                           var ssoid   = (string) item["id"];
                           var name    = (string) item["name"];
                           var picture = (Dictionary<string, object>) item["picture"];
                           picture     = (Dictionary<string, object>) picture["data"];
                           var url     = (string) picture["url"];

                           var obj      = UnityEngine.Object.Instantiate(View.ListItemPrefab);
                           var friend   = obj.GetComponent<WebGLBottomListItemView>();
                           // The closure keeps lastIndex, so each row takes the next number after
                           // the previous one.
                           friend.Order = ++lastIndex;
                           // Invitable makes the row show the invite button and load its picture
                           // from the URL alone.
                           friend.Invitable = true;
                           friend.IsLeaderboardItem = false;
                           // These rows use a BasicProfileVO built from the name, the id, an empty
                           // string and the picture URL rather than a FriendHelper, so they carry
                           // no send state.
                           friend.Item = new BasicProfileVO().Set(name, ssoid, string.Empty, url);
                           friend.GetComponent<RectTransform>().SetParent(View.FriendsScroller.content, false);
                       }
                   });
        }

        /// <summary>
        /// Sends an app request with no recipient list, unlike the per-row invite, which targets
        /// one id. Any exception from the call is discarded, and no Facebook login check is made
        /// first.
        /// </summary>
        private void OnInviteButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);

            const string message = "Haydi Pişti oynamaya";
            try
            {
                FB.AppRequest(message, null, null, null, null, string.Empty, string.Empty);
            }
            catch (Exception) { }
        }

        #endregion
    }
}
