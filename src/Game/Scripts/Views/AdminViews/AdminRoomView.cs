/*
 * Plain view for room moderation controls; AdminRoomViewMediator shows the hide-from-lists and
 * bulk unban containers only to root users.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminRoomView : View {
        public Button DeleteRoomChatButton;
        public UISwitcher RoomChatEnabledSwitcher;
        public UISwitcher HideFromListsSwitcher;
        public GameObject HideFromListsContainer;

        [Header("Bulk UnBan")]
        public GameObject BulkUnbanContainer;
        public InputField AdminUsernameInputField;
        public Button UnBanButton;
    }
}
