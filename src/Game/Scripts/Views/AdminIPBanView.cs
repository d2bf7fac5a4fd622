/*
 * Holds the search field, result list, ban buttons and description label that
 * AdminIPBanViewMediator drives for IP-based banning.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views {
    class AdminIPBanView : View {
        public InputField SearchInputField;
        public Button ListButton;
        public ScrollRect Scroller;
        public GameObject ListItemPrefab;
        public Button BanButton;
        public Button UnBanButton;
        public TextMeshProUGUI DescriptionText;
    }
}
