/*
 * Item view for a WebGL bottom list, with data fields set from code and display elements wired in
 * the inspector. As a lazy UI element, it only shows or hides its content when OnLazyUIElement is
 * called.
 */
using Assets.Core.LazyLoadingService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL.BottomViews
{
    internal class WebGLBottomListItemView : View, ILazyUIElement
    {
        /// <summary>
        /// HideInInspector only keeps these fields out of the inspector; they stay public for code
        /// to fill.
        /// </summary>
        [HideInInspector]public int Order;
        [HideInInspector]public bool IsLeaderboardItem;
        [HideInInspector]public bool Invitable;
        [HideInInspector]public IBasicProfileInfo Item;

        public GameObject Container;
        public TextMeshProUGUI OrderText;
        public TextMeshProUGUI PointsText;
        public RawImage ProfilePicture;
        public TextMeshProUGUI NameText;
        public Button InviteButton;
        public Button SendButton;

        [Header("Backgrounds")]
        public Sprite Background1;
        public Sprite Background2;

        [Header("Localization")]
        public TextMeshProUGUI SendButtonText;
        public TextMeshProUGUI InviteButtonText;

        /// <summary>
        /// Only the inner Container is toggled, so this component's own GameObject stays active;
        /// firstTime is not read.
        /// </summary>
        public void OnLazyUIElement(bool visible, bool firstTime)
        {
            Container.SetActive(visible);
        }
    }
}
