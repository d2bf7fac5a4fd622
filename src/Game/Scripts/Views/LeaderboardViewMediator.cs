/*
 * Builds the leaderboard panel. On register it fills two scroll lists, one from the leaderboard
 * service and one from the friends service. Each list is sorted by points descending and populated
 * with list-item prefabs that carry a 1-based rank. Two tab buttons choose which container is
 * drawn above the other by reordering siblings. The overlay or close button plays the
 * out-animation before the view is destroyed. The view is hidden first and animated in only after
 * both lists are built.
 */
using System;
using System.Collections.Generic;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.Game.Scripts.Views.LeaderboardViews;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class LeaderboardViewMediator : Mediator
    {
        #region Dependencies

        [Inject]
        public LeaderboardView View { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public ILeaderboardService LeaderboardService { get; set; }
        [Inject]
        public IFriendsService FriendsService { get; set; }
        [Inject]
        public ILocalizationService LocalizationService { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        #endregion

        #region Overrides

        public override void OnRegister()
        {
            View.Hide();
            View.Overlay.onClick.AddListener(OnCloseButtonClicked);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            View.Top25Button.onClick.AddListener(() => SwitchTab(View.Top25Container));
            View.FriendsButton.onClick.AddListener(() => SwitchTab(View.FriendsContainer));

            // The service result is copied into a new list, so the sort below reorders the copy
            // rather than the service's own collection.
            var leaderboard = new List<Game.Scripts.SmartFoxService.Services.VOs.Interfaces.IBasicProfileInfo>(LeaderboardService.GetLeaderboard());
            // The comparison is negated to sort descending: points 300, 100, 200 become 300, 200,
            // 100, ranked 1, 2, 3. List.Sort is unstable, so entries with equal points may come
            // out in any order.
            leaderboard.Sort((a, b) => a.Points.CompareTo(b.Points) * (-1));
            for (var i = 0; i < leaderboard.Count; i++)
            {
                var go = GameObject.Instantiate(View.ListItemPrefab);
                var script = go.GetComponent<LeaderboardListItemView>();
                // The rank is 1-based, and the item's mediator uses its parity to alternate row
                // backgrounds.
                script.Order = i + 1;
                script.Item = leaderboard[i];
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the scroller's content.
                script.GetComponent<RectTransform>().SetParent(View.Top25Scroller.content, false);
            }

            var friends = new List<Game.Scripts.SmartFoxService.Services.VOs.Interfaces.IBasicProfileInfo>(FriendsService.GetFriends());
            friends.Sort((a, b) => a.Points.CompareTo(b.Points) * (-1));
            for (var i = 0; i < friends.Count; i++)
            {
                var go = GameObject.Instantiate(View.ListItemPrefab);
                var script = go.GetComponent<LeaderboardListItemView>();
                script.Order = i + 1;
                script.Item = friends[i];
                script.GetComponent<RectTransform>().SetParent(View.FriendsScroller.content, false);
            }

            View.FriendsButtonText.text = LocalizationService._("Arkadaşlar");
            View.Top25ButtonText.text = LocalizationService._("Top 25");

            View.AnimateIn();
        }

        private void SwitchTab(RectTransform container)
        {
            // The tab that was not chosen is moved to first sibling, which draws it beneath the
            // chosen container. A container matching neither tab changes nothing but still plays
            // the click.
            if (View.Top25Container == container)
            {
                View.FriendsContainer.SetAsFirstSibling();
            }

            if (View.FriendsContainer == container)
            {
                View.Top25Container.SetAsFirstSibling();
            }

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnCloseButtonClicked()
        {
            View.AnimateOut(() =>
            {
                ViewManagerService.Destroy(View);
            });

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// No signal listeners are added in OnRegister, so nothing is detached here.
        /// </summary>
        public override void OnRemove()
        {

        }

        #endregion
    }
}
