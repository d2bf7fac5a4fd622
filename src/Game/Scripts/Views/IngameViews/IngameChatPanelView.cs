/*
 * Holds the Inspector references for the in-game chat panel: the game and room chat tabs, the
 * message input and its canvas, the prefabs for chat lines, user rows and the overlay, the player
 * and spectator lists, and the localisable labels. It has no logic of its own, and
 * IngameChatPanelViewMediator drives all of these objects.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views.IngameViews
{

    internal class IngameChatPanelView : View
    {

        public Button CloseButton;

        [Header("Chat")]
        public ScrollRect GameChatScroller;
        public ScrollRect RoomChatScroller;

        public Button TabSwitcherButton;

        public RectTransform ChatContainer;

        public GameObject GameChatSelected;
        public GameObject RoomChatSelected;

        public InputField ChatInputField;

        public Button SendButton;

        public GameObject ChatItemPrefab;

        /// <summary>
        /// The mediator raises this canvas's sorting order in steps after registration and again
        /// each time the panel is enabled.
        /// </summary>
        public Canvas ChatInputCanvas;

        public Button ActivateButton;

        public GameObject OverlayPrefab;

        [Header("User Lists")]
        public GameObject UserItemPrefab;

        public RectTransform UserContainer;
        public RectTransform SpectatorContainer;

        [Header("Localization")]
        public TextMeshProUGUI GameChatLabelText;
        public TextMeshProUGUI GameChatLabelSelectedText;
        public TextMeshProUGUI RoomChatLabelText;
        public TextMeshProUGUI RoomChatLabelSelectedText;
        public TextMeshProUGUI UserListLabelText;
        public TextMeshProUGUI SendButtonText;
        public TextMeshProUGUI SpectatorsLabelText;

    }

}
