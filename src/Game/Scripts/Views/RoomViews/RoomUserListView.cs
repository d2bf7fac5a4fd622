/*
 * Holds the widgets of the room's user list panel; Movable allows dragging the panel by
 * MoverButton.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomUserListView : View
    {
        public ScrollRect Scroller;
        public GameObject ItemPrefab;
        public TextMeshProUGUI UserListText;
        public Button MoverButton, CloseButton;

        [HideInInspector]
        public bool Movable = false;
    }
}
