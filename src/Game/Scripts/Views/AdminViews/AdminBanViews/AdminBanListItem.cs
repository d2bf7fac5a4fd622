/*
 * Row in the ban user picker; the mediator fills its labels and keeps the account's record in User
 * for selection.
 */
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;

namespace Assets.Game.Scripts.Views.AdminViews.AdminBanViews {
    class AdminBanListItem : MonoBehaviour {
        [HideInInspector]
        public ISFSObject User;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI PointsText;
        public TextMeshProUGUI DateText;
    }
}
