/*
 * One store row. The mediator instantiates it from a prefab, assigns VO in code, and wires
 * BuyButton to purchase that item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.PurchaseViews
{
    internal class PurchaseItemView : MonoBehaviour
    {
        /// <summary>
        /// Hidden in the Inspector because PurchaseViewMediator sets it at runtime when it creates
        /// the row.
        /// </summary>
        [HideInInspector] public PurchaseItemVO VO;
        public Image Icon;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI PriceText;
        public Button BuyButton;
        public TextMeshProUGUI BuyButtonText;
    }
}
