/*
 * Plain view holding a username search field with its list button, plus text labels for one
 * account's online and ban status.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminUserView : View {
        public InputField UsernameInputField;
        public Button ListButton;
        public TextMeshProUGUI OnlineText;
        public TextMeshProUGUI BanText;
        public TextMeshProUGUI LastBannerText;
        public TextMeshProUGUI LastUnBannerText;
        public TextMeshProUGUI UnBanDateText;
        public TextMeshProUGUI BanDateText;
        public TextMeshProUGUI DescriptionText;
    }
}
