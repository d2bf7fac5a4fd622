/*
 * Holds the serialized references for the purchase screen: back and VIP-features buttons, the
 * title, containers for chip and VIP items with the prefabs used to fill them, and a VIP features
 * panel with its close button and text fields.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    class PurchaseView : View
    {
        public Button BackButton;
        public Button VIPFeaturesButton;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI VIPFeaturesText;
        public RectTransform ChipContainer;
        public RectTransform VIPContainer;

        /// <summary>
        /// Header attributes only group these fields in the Unity inspector and do not change how
        /// they are stored.
        /// </summary>
        [Header("Prefabs")]
        public GameObject ChipItemPrefab;
        public GameObject VIPItemPrefab;

        [Header("VIP Features")]
        public GameObject VIPFeaturesContainer;
        public Button VIPFeaturesCloseButton;
        public TextMeshProUGUI ChipShieldText;
        public TextMeshProUGUI LimitlessRoomsText;
        public TextMeshProUGUI VisibilityText;
        public TextMeshProUGUI ColorsText;
        public TextMeshProUGUI ChatText;
        public TextMeshProUGUI AlertsText;
    }
}
