/*
 * Holds the scene references for the private chat window: prefabs, chat panel controls, the users
 * list panel and the labels to localize. Its only logic is in two methods that raise signals for
 * listeners. OpenWithUser stores the user before dispatching, so a listener reading User already
 * sees the new value.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views
{
    class PrivateChatView : View
    {
        /// <summary>
        /// Set by OpenWithUser and hidden from the inspector, so it is only assigned at runtime.
        /// </summary>
        [HideInInspector]
        public User User;

        [Header("Prefabs")]
        public GameObject OverlayPrefab;
        public GameObject ChatItemPrefab;
        public GameObject UserItemPrefab;

        [Header("Chat Panel")]
        public RectTransform ChatPanel;
        public Button ProfilePictureButton;
        public RawImage ProfilePicture;
        public TextMeshProUGUI UsernameText;
        public Button BlockButton;
        public Button VibrationButton;
        public Button ReportButton;
        public Button SendButton;
        public InputField ChatInputField;
        public Canvas ChatInputCanvas; //inpufield parent
        public Button ActivateButton; //blocker
        public ScrollRect ChatListScroller;

        [Header("Users List")]
        public RectTransform UsersList;
        public Button MoveButton;
        public Button MinimizeButton;
        public Button CloseButton;
        public ScrollRect UserListScroller;

        [Header("Localization")]
        public TextMeshProUGUI BlockButtonText;
        public TextMeshProUGUI VibrationButtonText;
        public TextMeshProUGUI ReportButtonText;
        public TextMeshProUGUI SendButtonText;
        public TextMeshProUGUI UserListTitle;

        /// <summary>
        /// HideInInspector here applies only to this field; ShowSignal below is declared
        /// separately.
        /// </summary>
        [HideInInspector]
        public Signal<User> OpenUsersPanelSignal = new Signal<User>();
        public Signal ShowSignal = new Signal();

        public void OpenWithUser(User user)
        {
            User = user;
            OpenUsersPanelSignal.Dispatch(user);
        }

        /// <summary>
        /// No state changes here; the listeners of ShowSignal decide what showing means.
        /// </summary>
        public void Show()
        {
            ShowSignal.Dispatch();
        }
    }
}
