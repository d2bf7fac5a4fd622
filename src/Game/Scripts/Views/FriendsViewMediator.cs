/*
 * Builds the friends popup. On registration it hides the view, wires the overlay, close and invite
 * buttons, fills the scroller with the service's friends sorted by screen name and, when the
 * Facebook SDK is initialized and logged in, appends invitable friends fetched from the Graph API.
 * Each list row is a prefab instance whose FriendsListItemView receives its profile, invitable
 * flag and alternating background before being parented to the scroll content. Closing plays the
 * out animation and destroys the view when it finishes.
 */
using System.Collections.Generic;
using System.Globalization;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Views.FriendsViews;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views
{
    internal class FriendsViewMediator : Mediator
    {
        [Inject]
        public FriendsView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public IFriendsService FriendsService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            View.Hide();
            View.Overlay.onClick.AddListener(OnCloseButtonClicked);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.InviteButton.onClick.AddListener(OnInviteButtonClicked);
            // Sorting works on a new list built from the service's friends.
            var basicProfileInfoList = new List<IBasicProfileInfo>(FriendsService.GetFriends());
            var culture = new CultureInfo("tr-TR");
            // Names are compared case-insensitively under Turkish culture rules, which treat
            // dotted and dotless i differently from the invariant culture.
            basicProfileInfoList.Sort(((a, b) => string.Compare(a.ScreenName, b.ScreenName, true, culture)));
            AddItems(basicProfileInfoList, false);
            AddFacebookInvitableFriends();
            View.TitleText.text = LocalizationService._("Arkadaşlar");
            View.InviteButtonText.text = LocalizationService._("Davet Et");
            View.WinText.text = LocalizationService._("Kazan");
            View.AnimateIn();
        }

        private void AddFacebookInvitableFriends()
        {
            if (!FB.IsInitialized || !FB.IsLoggedIn)
                return;
            // The request asks for at most 25 entries, and the callback runs later, so invitable
            // rows are added after the sorted friends.
            FB.API("me/invitable_friends?fields=middle_name,name,picture.type(normal)&limit=25", HttpMethod.GET, result =>
            {
                // An empty response leaves the list unchanged.
                if (string.IsNullOrEmpty(result.RawResult))
                    return;
                var profileInfoList = new List<IBasicProfileInfo>();
                var resultDictionary = result.ResultDictionary;
                var objectList = resultDictionary["data"] as List<object>;
                foreach (Dictionary<string, object> dictionary in objectList)
                {
                    string id = (string)dictionary["id"];
                    string name = (string)dictionary["name"];
                    var picture = (Dictionary<string, object>)dictionary["picture"];
                    var pictureData = (Dictionary<string, object>)picture["data"];
                    string url = (string)pictureData["url"];
                    // Only the name, id and picture URL come from the response; the other values
                    // passed to Set are fixed.
                    profileInfoList.Add(new BasicProfileVO().Set(name, id, string.Empty, url, 0));
                }
                if (profileInfoList.Count <= 0)
                    return;
                AddItems(profileInfoList, true);
            });
        }

        private void AddItems(List<IBasicProfileInfo> list, bool invitable)
        {
            for (int index = 0; index < list.Count; ++index)
            {
                var go = Object.Instantiate(View.ListItemPrefab);
                var item = go.GetComponent<FriendsListItemView>();
                // The background alternates by position within each batch, so the invitable batch
                // restarts at Background1.
                item.UseBackground1 = index % 2 == 0;
                item.Item = list[index];
                item.Invitable = invitable;
                // Passing false keeps the prefab's local layout values instead of its world
                // position.
                item.GetComponent<RectTransform>().SetParent(View.Scroller.content, false);
            }
        }

        private void OnInviteButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            // Exceptions from the app request are caught and ignored, leaving the popup open.
            try
            {
                FB.AppRequest("Haydi Pişti oynamaya");
            }
            catch (System.Exception)
            {
            }
        }

        private void OnCloseButtonClicked()
        {
            View.AnimateOut(() => ViewManagerService.Destroy(View));
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        public override void OnRemove()
        {
        }
    }
}
