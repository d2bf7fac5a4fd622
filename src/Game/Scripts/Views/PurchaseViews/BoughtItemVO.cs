/*
 * Serializable purchase record that ProcessPurchase stores as JSON while the server is
 * unreachable.
 */
using System;

namespace Assets.Game.Scripts.Views.PurchaseViews
{
    [Serializable]
    internal class BoughtItemVO
    {
        public string StoreId = string.Empty;
        public string TransactionId = string.Empty;
        public string Receipt = string.Empty;
    }
}
