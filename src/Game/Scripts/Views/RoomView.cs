/*
 * Holds the scene references for the room screen and has no behaviour of its own. These cover the
 * title, back and admin buttons, the create-game and play-now buttons, and a scrolling room list
 * with its item prefab. They also cover the chat area with its input, send, overlay, activate
 * button and notification toggle, plus a user list container, localizable labels and WebGL close
 * controls.
 */
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using System.Collections.Generic;
using Assets.Game.Scripts.Views.RewardedVideoViews;

namespace Assets.Game.Scripts.Views
{
    using StrangeIoC.scripts.strange.extensions.mediation.impl;
    using StrangeIoC.scripts.strange.extensions.injector;
    
    using Core.ViewManagerService.Services.Interfaces;
    using SmartFoxService.Services.VOs;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    internal class RoomView : View
    {
        /// <summary>
        /// Hidden from the Inspector, so it is assigned from code rather than set in the scene.
        /// </summary>
        [HideInInspector] public RoomVO Room;
        
        public TextMeshProUGUI TitleText;
        public Button BackButton;
        public Button AdminButton;

        public RectTransform BottomButtonContainer;
        public Button CreateGameButton;
        
        public Button PlayNowButton;
        
        [Header("Room List")]
        public ScrollRect RoomList;
        public GameObject RoomItemPrefab;

        [Header("Chat")] 
        public RectTransform ChatContainer;
        
        public Button ChatOverlay;
        public Button ChatActivateButton;
        public Button ChatSendButton;
        
        public InputField ChatInput;
        public Toggle NotificationToggle;
        
        public RectTransform ChatMessageContainer;
        public ScrollRect ChatScroller;
        public GameObject ChatItemPrefab;
        
        [Header("UserList")] 
        public RectTransform UserListContainer;

        [Header("Localization")]
        public TextMeshProUGUI GameRoomsText;
        public TextMeshProUGUI ChatTitleText;
        public TextMeshProUGUI NotificationsText;
        public TextMeshProUGUI SendButtonText;
        public TextMeshProUGUI CreateGameButtonText;
        public TextMeshProUGUI PlayNowButtonText;
        public TextMeshProUGUI PrivateChatButtonText;

        [Header("WebGL")]
        public GameObject WebGLCloseContainer;
        public Button WebGLCloseButton;
    }
}
