/*
 * Holds the references for the in-game table screen and has no behaviour of its own. They cover
 * the SmartFox Room being played, the room user list, the four seats and the BetText, PotText and
 * NoText fields. They also cover the chat panel, a dropdown with break, scoreboard, settings and
 * quit buttons, a notification container with its item object, and the labels to localize.
 */
using Assets.Game.Scripts.Views.IngameViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Game.Scripts.Views
{
    internal class IngameView : View
    {
        [HideInInspector]
        public Room Room;

        public RectTransform RoomUserListContainer;
        public Button Overlay;

        [Header("Buttons")]
        public Button RoomListButton;
        public Button BuyButton;
        public Button RoomChatButton;
        public Button DropdownButton;

        [Header("Infos")]
        public TextMeshProUGUI BetText;
        public TextMeshProUGUI PotText;
        public TextMeshProUGUI NoText;

        [Header("Players")]
        public IngamePlayerView PlayerBottom;
        public IngamePlayerView PlayerLeft;
        public IngamePlayerView PlayerTop;
        public IngamePlayerView PlayerRight;

        [Header("Chat Panel")]
        public RectTransform ChatPanel;
        public IngameChatPanelView ChatPanelView;

        [Header("Dropdown")]
        public GameObject Dropdown;
        public Button BreakButton;
        public Button ScoreboardButton;
        public Button GameSettingsButton;
        public Button QuitButton;

        [Header("Notification")]
        public RectTransform NotificationContainer;
        public GameObject NotificationUserItem;

        [Header("Localization")]
        public TextMeshProUGUI RoomListButtonText;
        public TextMeshProUGUI PrivateChatButtonText;
        public TextMeshProUGUI BuyButtonText;
        public TextMeshProUGUI BreakButtonText;
        public TextMeshProUGUI ScoreboardButtonText;
        public TextMeshProUGUI GameSettingsButtonText;
        public TextMeshProUGUI QuitButtonText;
    }
}
