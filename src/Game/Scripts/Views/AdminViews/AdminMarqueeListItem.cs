/*
 * Row for one marquee message; the mediator fills both labels and wires the delete and approve
 * buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminMarqueeListItem : MonoBehaviour {
        public TextMeshProUGUI Text;
        public TextMeshProUGUI DateText;
        public Button DeleteButton;
        public Button ApproveButton;
    }
}
