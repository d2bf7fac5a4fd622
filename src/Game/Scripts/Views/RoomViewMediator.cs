/*
 * Keeps a lobby screen in step with the SmartFox server. It lists the game rooms in the lobby's
 * group, shows the lobby's public chat and system notices, and handles the create-game, play-now,
 * back and admin buttons. OnRegister attaches server and UI listeners, builds the room list and
 * collapses the chat panel, and OnRemove detaches those server signals and tears down the views
 * that belong to the lobby. The room list lives in _rooms, keyed by room id. It is rebuilt in sort
 * order when a room is added and pruned one item at a time when a room is removed. Chat opens in
 * two click stages that OnChatOverlayClicked undoes, and _nativeEdit exists only while the input
 * is fully open.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.Core.AudioService.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.RoomViews;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class RoomViewMediator : Mediator
    {
        [Inject]
        public RoomView View { get; set; }

        [Inject]
        public IBreadcrumbsService BreadcrumbsService { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }
        [Inject]
        public IChatService ChatService { get; set; }
        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }
        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }
        [Inject]
        public SmartFoxRoomAddSignal SmartFoxRoomAdd { get; set; }
        [Inject]
        public SmartFoxRoomRemoveSignal SmartFoxRoomRemove { get; set; }
        [Inject]
        public SmartFoxPublicMessageSignal SmartFoxPublicMessage { get; set; }


        /// <summary>
        /// Present only during the second chat stage: created in OnChatActivateButtonClicked and
        /// destroyed in OnChatOverlayClicked, so a null check tells whether the input is open.
        /// </summary>
        private NativeEditBox _nativeEdit;
        /// <summary>
        /// Time.time of the last accepted message; zero means nothing has been sent yet, which
        /// turns the 1.5 s throttle off for the first message.
        /// </summary>
        private float _lastSentTime;

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public RequestCreateGameSignal RequestCreateGame { get; set; }
        [Inject]
        public PlayNowSignal PlayNow { get; set; }
        [Inject]
        public SmartFoxRoomJoinErrorSignal SmartFoxRoomJoinError { get; set; }
        [Inject]
        public SystemMessageToChatSignal SystemMessageToChat { get; set; }
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }
        [Inject]
        public SmartFoxRoomGroupUnsubscribeSignal SmartFoxRoomGroupUnsubscribe { get; set; }
        [Inject]
        public ShowChatResultMessageSignal ShowChatResultMessage { get; set; }
        [Inject]
        public ContainerResizeHeightSignal ContainerResizeHeight { get; set; }
        [Inject]
        public ViewResizedForWebGLSignal ViewResizedForWebGL { get; set; }

        /// <summary>
        /// Listeners are attached before anything else so that events raised during setup are not
        /// missed. Each one is detached in OnRemove.
        /// </summary>
        public override void OnRegister()
        {
            SmartFoxRoomAdd.AddListener(OnSmartFoxRoomAdd);
            SmartFoxRoomRemove.AddListener(OnSmartFoxRoomRemove);
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            SmartFoxPublicMessage.AddListener(OnSmartFoxPublicMessage);
            SmartFoxRoomJoinError.AddListener(OnSmartFoxRoomJoinError);
            SystemMessageToChat.AddListener(OnSystemMessageToChat);
            SmartFoxRoomGroupUnsubscribe.AddListener(OnSmartFoxRoomGroupUnsubscribe);
            ViewResizedForWebGL.AddListener(OnViewResizedForWebGL);

            // breadcrumbs
            BreadcrumbsService.Add(View);

            View.BackButton.onClick.AddListener(OnBackButtonClicked);
            View.TitleText.text = View.Room.Title;

            ViewManagerService.Destroy<LoadingView>();


            // Room List
            UpdateRooms();

            // Parks the message panel below the screen by its own height plus 30. With a 400-high
            // panel it sits at y = -430, the same spot that OnChatOverlayClicked animates it back
            // to.
            View.ChatMessageContainer.anchoredPosition = new Vector2(0,(View.ChatMessageContainer.sizeDelta.y + 30f) * -1);
            // Runs the collapse path once so the overlay, input container and native edit box
            // start in their closed state.
            OnChatOverlayClicked();

            View.ChatOverlay.onClick.AddListener(OnChatOverlayClicked);
            View.WebGLCloseButton.onClick.AddListener(OnChatOverlayClicked);
            View.ChatSendButton.onClick.AddListener(OnChatSendButtonClicked);
            View.ChatActivateButton.onClick.AddListener(OnChatActivateButtonClicked);
            View.CreateGameButton.onClick.AddListener(OnCreateGameButtonClicked);
            View.PlayNowButton.onClick.AddListener(OnPlayNowButtonClicked);

            View.ChatTitleText.text = LocalizationService._("Salon Sohbeti");
            View.NotificationsText.text = LocalizationService._("Uyarılar");
            View.SendButtonText.text = LocalizationService._("Gönder");

            View.CreateGameButtonText.text = LocalizationService._("Masa Aç");
            View.PlayNowButtonText.text = LocalizationService._("Hemen Oyna");
            View.PrivateChatButtonText.text = LocalizationService._("Özel Sohbet");

            // Shown only to root users or to users whose OPLevel is above 1; the click handler is
            // attached either way.
            View.AdminButton.gameObject.SetActive(SmartFoxService.Me.IsRoot() || SmartFoxService.Me.OPLevel() > 1);
            View.AdminButton.onClick.AddListener(OnAdminButtonClicked);

            // radio
            var radio = ViewManagerService.Get<RadioView>();
            radio.Container.anchoredPosition = new Vector2(-500, -5);

            // With no user list column, the bottom buttons move into the room list and are pinned
            // to its top-right corner (pivot and anchors at 1,1), 85 units up.
            if (!View.UserListContainer.gameObject.activeSelf)
            {
                var bottomButtonsContainer = View.BottomButtonContainer.GetComponent<RectTransform>();
                bottomButtonsContainer.SetParent(View.RoomList.GetComponent<RectTransform>(), false);
                bottomButtonsContainer.pivot = bottomButtonsContainer.anchorMin = bottomButtonsContainer.anchorMax = Vector2.one;
                bottomButtonsContainer.anchoredPosition = new Vector2(0, 85);
            }
        }

        private void OnAdminButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);
            ViewManagerService.Create<AdminView>();
        }

        private void OnSystemMessageToChat(string message)
        {
            // System messages appear in the lobby chat only while RoomService has a current game;
            // otherwise they are dropped.
            if (RoomService.CurrentGame == null)
                return;

            AddChatLine(LocalizationService._("Sistem"), message, "#FFFFFF", "#990000");
        }

        private void OnSmartFoxRoomJoinError(short code, string message, BaseEvent e)
        {
            ViewManagerService.Destroy<LoadingView>();
        }

        public override void OnEnabled()
        {
            // Shares the radio placement used in OnRegister, so it is reapplied each time this
            // view is enabled again.
            var radio = ViewManagerService.Get<RadioView>();
            radio.Container.anchoredPosition = new Vector2(-500, -5);

            if (View.UserListContainer.gameObject.activeSelf)
            {
                // The user list is a separate view that is reparented into this view's container,
                // so it is re-attached each time the view is enabled.
                var userList = ViewManagerService.Get<RoomUserListView>();
                if (userList != null)
                {
                    var userListRect = userList.GetComponent<RectTransform>();
                    userListRect.SetParent(View.UserListContainer, false);
                    userListRect.anchoredPosition = Vector2.zero;
                }

                // Zero puts the scroller at the bottom, showing the newest line. It is set again
                // after 0.2 s so the bottom still shows once the content size has settled.
                View.ChatScroller.normalizedPosition = Vector2.zero;
                DOVirtual.DelayedCall(0.2f, () =>
                {
                    View.ChatScroller.normalizedPosition = Vector2.zero;
                });
            }
        }

        private void OnViewResizedForWebGL(MonoBehaviour view)
        {
            // The signal is broadcast for any resized view, so only a view of this mediator's
            // exact type is handled.
            if (view.GetType() != View.GetType())
                return;

            if (View.UserListContainer.gameObject.activeSelf)
            {
                var userList = ViewManagerService.Get<RoomUserListView>().GetComponent<RectTransform>();
                userList.SetParent(View.UserListContainer, false);
                userList.anchoredPosition = Vector2.zero;
            }

        }

        private void OnPlayNowButtonClicked()
        {
            PlayNow.Dispatch(RoomService.CurrentRoom.Name);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnCreateGameButtonClicked()
        {
            RequestCreateGame.Dispatch(RoomService.CurrentRoom.Name);
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        private void OnSmartFoxRoomAdd(Room room, BaseEvent e)
        {
            UpdateRooms();
        }

        private void OnSmartFoxRoomRemove(Room room, BaseEvent e)
        {
            // Rooms the list never showed, such as the lobby itself or non-game rooms, are not in
            // _rooms and are ignored.
            if (_rooms.ContainsKey(room.Id))
            {
                Destroy(_rooms[room.Id].gameObject);
                _rooms.Remove(room.Id);
            }
        }

        private void OnSmartFoxUserEnterRoom(Room room, User user, BaseEvent e)
        {
            // Events from other rooms are ignored; entry notices show only when the notification
            // toggle is on.
            if (room.Name != View.Room.Name)
                return;

            if (View.NotificationToggle.isOn)
            {
                AddChatLine(LocalizationService._("Sistem"), LocalizationService._("{0} odaya girdi.", user.ScreenName()), "#FFFFFF", "#666666");
            }
        }

        private void OnSmartFoxUserExitRoom(Room room, User user, BaseEvent e)
        {
            if (room.Name != View.Room.Name)
                return;

            // Only this client's own exit from the lobby closes the view; other users leaving
            // produce no chat line.
            if (SmartFoxService.IsItMe(user))
            {
                ViewManagerService.Destroy<LoadingView>();
                ViewManagerService.Destroy(View);
            }
        }

        private void OnSmartFoxRoomGroupUnsubscribe(string name, BaseEvent e)
        {
            // The view closes when the unsubscribe for this lobby's group arrives. This is what
            // completes the back button flow started in OnBackButtonClicked.
            if (name != View.Room.Name) return;

            ViewManagerService.Destroy<LoadingView>();
            ViewManagerService.Destroy(View);
        }

        private void OnSmartFoxPublicMessage(Room room, User user, string message, BaseEvent e)
        {
            if (room.Name != View.Room.Name)
                return;

            // The optional "data" object carries styling. If it is absent, every style is empty
            // and AddChatLine uses default colours.
            var data = e.Params["data"] as ISFSObject;
            var nickColor = data != null ? data.GetUtfString("nickColor") : string.Empty;
            var color = data != null ? data.GetUtfString("color") : string.Empty;
            var font = data != null ? data.GetUtfString("fontType") : string.Empty;
            AddChatLine( user.ScreenName(), message, nickColor, color, font);
        }

        private void OnBackButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);
            // The view is not closed here; it is destroyed, together with LoadingView, once the
            // group unsubscribe signal for this room name comes back.
            ViewManagerService.Get<LoadingView>();
            RoomService.UnsubscribeRoom(View.Room.Name);
        }

        /// <summary>
        /// Room id to list item. Entries are added in UpdateRooms and removed only in
        /// OnSmartFoxRoomRemove.
        /// </summary>
        private readonly Dictionary<int,RoomListItemView> _rooms = new Dictionary<int, RoomListItemView>();

        /// <summary>
        /// Rebuilds the display order of the room list. Rooms are sorted by No(), the lobby itself
        /// and non-game rooms are skipped, existing items are reused, and missing ones are created.
        /// Each shown item gets its position in the sorted order as its sibling index, so rooms
        /// numbered 3, 1, 2 end up at indices 2, 0, 1. Items are never deleted here.
        /// </summary>
        private void UpdateRooms()
        {
            var rooms = SmartFoxService.Client.GetRoomListFromGroup(View.Room.Name);
            rooms.Sort((a, b) =>
            {
                return a.No().CompareTo(b.No());
            });

            var index = 0;

            foreach (var room in rooms)
            {
                if(room.Name == View.Room.Name || !room.IsGame)
                    continue;

                RectTransform rect = null;
                if (_rooms.ContainsKey(room.Id))
                {
                    rect = _rooms[room.Id].GetComponent<RectTransform>();
                }else
                {
                    
                    // New items are parented to the scroll content with worldPositionStays false,
                    // so they take the layout of the content. They are then registered in _rooms
                    // so later updates reuse them.
                    var roomView = Instantiate(View.RoomItemPrefab);
                    roomView.transform.SetParent(View.RoomList.content, false);
                    var roomItemView = roomView.GetComponent<RoomListItemView>();
                    roomItemView.Room = room;

                    _rooms.Add(room.Id, roomItemView);
                    rect = roomItemView.GetComponent<RectTransform>();
                }

                rect.SetSiblingIndex(index);

                index++;
            }
        }
        


        private void OnChatActivateButtonClicked()
        {
            var isWebGl = false;

            // Second stage: the overlay and activate button are both showing. The button is
            // hidden, the input container is raised to y 375, and a native edit box with focus is
            // added once.
            if (isWebGl || View.ChatOverlay.gameObject.activeSelf && View.ChatActivateButton.gameObject.activeSelf)
            {
                View.ChatActivateButton.gameObject.SetActive(false);
                View.ChatContainer.anchoredPosition = new Vector2(0, 375);

            
                if (_nativeEdit == null)
                {
                    View.ChatInput.placeholder.GetComponent<Text>().text = LocalizationService._("Mesajınızı giriniz...");

                    _nativeEdit = View.ChatInput.gameObject.AddComponent<NativeEditBox>();
                    _nativeEdit.withDoneButton = true;
                    _nativeEdit.returnKeyType = NativeEditBox.ReturnKeyType.Done;
                    _nativeEdit.SetFocus(true);
                    // The Done/return key sends the message just as the send button does.
                    _nativeEdit.returnPressed += OnChatSendButtonClicked;
                }
            }
            else
            {
                // First stage: the overlay and activate button are shown and the message panel
                // slides up to y -9.
                View.ChatOverlay.gameObject.SetActive(true);
                View.ChatActivateButton.gameObject.SetActive(true);
               

                View.ChatMessageContainer.DOAnchorPosY(-9f, 0.3f).SetEase(Ease.OutBack);
            }
        }

        /// <summary>
        /// Closes the chat. The overlay and close container are hidden and the activate button
        /// comes back. Any native edit box is dropped and the plain input is restored with its
        /// placeholder. The input container slides down to y -70, and only after that finishes does
        /// the message panel slide off-screen by its height plus 30.
        /// </summary>
        private void OnChatOverlayClicked()
        {
            View.WebGLCloseContainer.SetActive(false);
            View.ChatOverlay.gameObject.SetActive(false);
            View.ChatActivateButton.gameObject.SetActive(true);

            
            if (_nativeEdit != null)
            {

                _nativeEdit.SetFocus(false);
                Destroy(_nativeEdit);
                _nativeEdit = null;
                View.ChatInput.placeholder.GetComponent<Text>().text = LocalizationService._("Sohbet etmek için tıklayınız...");
                View.ChatInput.placeholder.gameObject.SetActive(true);
                View.ChatInput.textComponent.enabled = true;
                View.ChatInput.enabled = true;
            }

            View.ChatContainer.DOAnchorPosY(-70f, 0.4f).SetEase(Ease.InBack).OnComplete(
                () =>
                {
                    View.ChatMessageContainer.DOAnchorPosY((View.ChatMessageContainer.sizeDelta.y + 30f) * -1, 0.5f).SetEase(Ease.InBack);
                });
        }
        
        private void OnChatSendButtonClicked()
        {
            // The click sound plays even when the throttle below rejects the press.
            PlayAudio.Dispatch(Sounds.Instance.Click);

            // Presses less than 1.5 s after the last accepted send are ignored. After a send at
            // 10.0 s, a press at 11.0 s (gap 1.0) is dropped and one at 11.6 s goes through.
            if (_lastSentTime > 0 && (Time.time - _lastSentTime) < 1.5f)
                return;

            var message = View.ChatInput.text;

            if (string.IsNullOrEmpty(message))
            {
                // The native edit box is hidden while the alert is up and shown again when the
                // alert closes.
                if(_nativeEdit != null)
                    _nativeEdit.SetVisible(false);

                ShowAlert.Dispatch(new AlertVO()
                {
                    Text = LocalizationService._("Mesaj alanını boş bıraktınız."),
                    Buttons = new[] { new AlertButtonVO() { Color = AlertButtonVO.AlertButtonColor.Red, Text = LocalizationService._("KAPAT") } },
                    OnComplete = index =>
                    {
                        if (_nativeEdit != null)
                            _nativeEdit.SetVisible(true);
                    }
                });
                return;
            }

            // The timestamp is set only for a non-empty message, so empty attempts do not start
            // the throttle.
            _lastSentTime = Time.time;
          
            View.ChatInput.text = string.Empty;

            if (_nativeEdit != null)
            {
                _nativeEdit.text = string.Empty;
            }

            // Whatever ChatService.Send returns for this room is passed on to
            // ShowChatResultMessage.
            ShowChatResultMessage.Dispatch(ChatService.Send(View.Room, message));
        }

        /// <summary>
        /// Builds one rich-text chat line: the name, a colon, then the message, each wrapped in a
        /// color tag only when its colour parses. Every "&lt;" in the name and message becomes
        /// "&lt; ", so user text cannot form TextMeshPro tags.
        /// </summary>
        private void AddChatLine(string user, string message, string nickColor="", string textColor="", string font="")
        {
            // Invalid or empty colours become empty strings here, which drops the matching color
            // tag below.
            nickColor = ToRichTextColor(nickColor);
            textColor = ToRichTextColor(textColor);

            var userUnparsed = !String.IsNullOrEmpty(nickColor) ? "<color="+ nickColor +">" + user.Replace("<", "< ") + "</color>" : user.Replace("<", "< ");
            var messageUnParsed = userUnparsed + ": ";
            if(!string.IsNullOrEmpty(textColor))
                messageUnParsed += "<color=" + textColor + ">";
            messageUnParsed += message.Replace("<", "< ");
            if (!string.IsNullOrEmpty(textColor))
                messageUnParsed += "</color>";
            

            var textItem = Instantiate(View.ChatItemPrefab);
            textItem.GetComponent<TextMeshProUGUI>().richText = true;
            textItem.GetComponent<TextMeshProUGUI>().text = messageUnParsed;
            textItem.GetComponent<RectTransform>().SetParent(View.ChatScroller.content,false);

            // Trims old lines once there are more than 50, counting from the top child. With 52
            // children, indices 2, 1 and 0 are destroyed.
            if (View.ChatScroller.content.childCount > 50)
            {
                var count = View.ChatScroller.content.childCount;
                for (int i = count-50; i >= 0; i--)
                {
                    Destroy(View.ChatScroller.content.GetChild(i).gameObject);
                }
            }

            // The scroll is snapped to the newest line now and again after 0.2 s, as in OnEnabled.
            View.ChatScroller.normalizedPosition = Vector2.zero;
            DOVirtual.DelayedCall(0.2f, () =>
            {
                View.ChatScroller.normalizedPosition = Vector2.zero;
            });
        }

        /// <summary>
        /// Turns any colour string Unity can parse into an 8-digit hex colour, for example "red" to
        /// "#FF0000FF". Empty or unparseable input gives an empty string.
        /// </summary>
        private static string ToRichTextColor(string color)
        {
            Color parsed;
            if (string.IsNullOrEmpty(color) || !ColorUtility.TryParseHtmlString(color, out parsed))
                return string.Empty;
            return "#" + ColorUtility.ToHtmlStringRGBA(parsed);
        }
     
        public override void OnRemove()
        {
            SmartFoxRoomAdd.RemoveListener(OnSmartFoxRoomAdd);
            SmartFoxRoomRemove.RemoveListener(OnSmartFoxRoomRemove);
            SmartFoxUserEnterRoom.RemoveListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.RemoveListener(OnSmartFoxUserExitRoom);
            SmartFoxPublicMessage.RemoveListener(OnSmartFoxPublicMessage);
            SmartFoxRoomJoinError.RemoveListener(OnSmartFoxRoomJoinError);
            SystemMessageToChat.RemoveListener(OnSystemMessageToChat);
            SmartFoxRoomGroupUnsubscribe.RemoveListener(OnSmartFoxRoomGroupUnsubscribe);
            ViewResizedForWebGL.RemoveListener(OnViewResizedForWebGL);

            // breadcrumbs
            BreadcrumbsService.Pop(View);
            // The user list, private chat, invite and radio views are destroyed along with the
            // lobby, and ChatService.ClearChats is called.
            ViewManagerService.Destroy<RoomUserListView>();
            ViewManagerService.Destroy<PrivateChatView>();
            ViewManagerService.Destroy<InviteRequestView>();

            ChatService.ClearChats();

            ViewManagerService.Destroy<RadioView>();
        }
    }
}
