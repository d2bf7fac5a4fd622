/*
 * Serializable product entry: the store product id plus a display name, used by the store rows.
 */
using System;

namespace Assets.Game.Scripts.Views.PurchaseViews
{
    [Serializable]
    internal class PurchaseItemVO
    {
        public string Id = string.Empty;
        public string Name = string.Empty;
        public string Price = string.Empty;
    }
}
