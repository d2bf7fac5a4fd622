/*
 * One row of the leaderboard list. The view holds a rank, a profile record and the UI elements to
 * show them, and its mediator fills them on register. The row background alternates between two
 * sprites by rank parity, and points are formatted with ToCasual. The profile picture loads
 * asynchronously through the picture service, and the pending promise is kept so its listeners can
 * be cleared when the row is removed.
 */
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;
using Assets.Game.Scripts.Views.LeaderboardViews;
using TMPro;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;

namespace Assets.Game.Scripts.Views.LeaderboardViews
{
    internal class LeaderboardListItemView : View
    {
        /// <summary>
        /// Set by the creating mediator rather than in the Inspector; this is a 1-based rank.
        /// </summary>
        [HideInInspector]
        public int Order;
        [HideInInspector]
        public IBasicProfileInfo Item;

        public TextMeshProUGUI OrderText;
        public RawImage ProfilePicture;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI PointsText;

        [Header("Backgrounds")]
        public Sprite Background1;
        public Sprite Background2;
    }
}
namespace Assets.Game.Scripts.Views.LeaderboardViews
{
    internal class LeaderboardListItemViewMediator : Mediator
    {
        #region Dependencies

        [Inject]
        public LeaderboardListItemView View { get; set; }
        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        #endregion

        #region Properties

        private IPromise<Texture2D> _promise;

        #endregion

        #region Overrides

        public override void OnRegister()
        {
            // Even ranks use Background1 and odd ranks use Background2, so rank 1 gets Background2
            // and rank 2 gets Background1.
            View.GetComponent<Image>().sprite = View.Order % 2 == 0 ? View.Background1 : View.Background2;
            View.OrderText.text = View.Order.ToString();
            View.NameText.text = View.Item.ScreenName;
            View.PointsText.text = View.Item.Points.ToCasual();

            _promise = ProfilePictureService.Load(View.Item.Id, View.Item.Photo, false).Then(texture =>
            {
                // The texture can arrive after the row has been destroyed. Unity's overloaded null
                // check on View and its image skips that case.
                if (View != null && View.ProfilePicture != null)
                {
                    View.ProfilePicture.texture = texture;
                }
            });
        }

        public override void OnRemove()
        {
            if (_promise != null)
            {
                // Clearing the listeners keeps the texture callback from reaching this row after
                // removal.
                _promise.RemoveAllListeners();
            }
        }

        #endregion
    }
}
