/*
 * Drives the in-game chat panel. On registration it wires the buttons, opens the game chat tab,
 * creates a click-catching overlay beside the panel, subscribes to public message, user enter and
 * exit, and system message signals, builds the user list, and then hides the panel. Incoming
 * messages become rich-text lines in the scroller that matches their room, with at most 50 lines
 * kept. Activation lifts the panel and attaches a native edit box, and an overlay click reverses
 * both. Rows in the user list are tracked by user name in _users so that later updates reorder
 * them instead of recreating them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.IngameViews
{

    internal class IngameChatPanelViewMediator : Mediator
    {

        [Inject]
        public IngameChatPanelView View { get; set; }

        [Inject]
        public CloseIngameChatPanelSignal CloseIngameChatPanel { get; set; }

        [Inject]
        public SmartFoxPublicMessageSignal SmartFoxPublicMessage { get; set; }

        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }

        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public IIngameModel IngameModel { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public IChatService ChatService { get; set; }

        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public SystemMessageToChatSignal SystemMessageToChat { get; set; }

        [Inject]
        public ShowChatResultMessageSignal ShowChatResultMessage { get; set; }

        /// <summary>
        /// Non-null only between an activation and the next overlay click, so the send and overlay
        /// handlers test it before touching the native keyboard.
        /// </summary>
        private NativeEditBox _nativeEdit;

        /// <summary>
        /// Time.time of the last message that passed the checks, or zero if none has. Sends within
        /// 1.5 seconds of it are dropped.
        /// </summary>
        private float _lastSentTime;

        /// <summary>
        /// Parented to the panel's parent rather than the panel, so moving the panel leaves it in
        /// place. For the same reason OnRemove has to destroy it separately.
        /// </summary>
        private Button _overlay;

        /// <summary>
        /// Anchored position saved just before activation moves the panel up to y 270. The overlay
        /// click restores it.
        /// </summary>
        private Vector2 _previousPosition = Vector2.zero;

        /// <summary>
        /// Keyed by SmartFox user name. Users that are hidden, or whose names contain "_R", never
        /// get an entry.
        /// </summary>
        private readonly Dictionary<string, IngameChatUserItemView> _users = new Dictionary<string, IngameChatUserItemView>();

        public override void OnRegister()
        {
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);

            // The game tab starts active. The send handler and the tab switcher both read the room
            // scroller's active state to decide which tab is showing.
            View.GameChatScroller.gameObject.SetActive(true);
            View.GameChatSelected.SetActive(true);
            
            View.RoomChatScroller.gameObject.SetActive(false);
            View.RoomChatSelected.SetActive(false);

            View.TabSwitcherButton.onClick.AddListener(OnTabSwitcherButtonClicked);
            View.SendButton.onClick.AddListener(OnSendButtonClicked);
            View.ActivateButton.onClick.AddListener(OnActivateButtonClicked);

            // Created hidden. Only OnActivateButtonClicked shows it.
            _overlay = Object.Instantiate(View.OverlayPrefab).GetComponent<Button>();
            _overlay.GetComponent<RectTransform>().SetParent(View.GetComponent<RectTransform>().parent, false);
            _overlay.onClick.AddListener(OnOverlayClicked);
            _overlay.gameObject.SetActive(false);

            SmartFoxPublicMessage.AddListener(OnSmartFoxPublicMessage);
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            SystemMessageToChat.AddListener(OnSystemMessageToChat);

            // Returns at once when there is no current game, and the enter and exit handlers
            // rebuild the list later.
            UpdateUsers();

            RoutineRunnerService.StartCoroutine(FixChatInput());

            // Hidden after setup, so OnEnabled runs each time the panel is shown.
            View.gameObject.SetActive(false);
        }

        public override void OnEnabled()
        {
            // A normalizedPosition of zero scrolls to the bottom, where the newest line sits. The
            // delayed call sets it again 0.2 seconds later, ignoring time scale, so the scroll
            // still ends at the bottom after the content has had frames to lay out.
            View.GameChatScroller.normalizedPosition = Vector2.zero;

            DOVirtual.DelayedCall(0.2f, () => {

                View.GameChatScroller.normalizedPosition = Vector2.zero;
            }, true);

            View.RoomChatScroller.normalizedPosition = new Vector2(0, 0);

            DOVirtual.DelayedCall(0.2f, () => {

                View.RoomChatScroller.normalizedPosition = Vector2.zero;
            }, true);

            // Runs again on each enable, so the sorting order restarts at 12 every time.
            RoutineRunnerService.StartCoroutine(FixChatInput());
        }

        /// <summary>
        /// Sets the input canvas's sorting order to 12, then to 13 after 0.5 seconds, then to 14
        /// after another second. The view is checked again after each wait because the panel can be
        /// destroyed while the coroutine is waiting.
        /// </summary>
        private IEnumerator FixChatInput()
        {
            if (View == null || View.ChatInputCanvas == null)
                yield break;

            View.ChatInputCanvas.sortingOrder = 12;

            yield return new WaitForSeconds(0.5f);

            if (View == null || View.ChatInputCanvas == null)
                yield break;

            View.ChatInputCanvas.sortingOrder += 1;

            yield return new WaitForSeconds(1.0f);

            if (View == null || View.ChatInputCanvas == null)
                yield break;

            View.ChatInputCanvas.sortingOrder += 1;
        }

        /// <summary>
        /// Undoes OnActivateButtonClicked: it hides the overlay, shows the activate button again,
        /// and puts the panel back at its saved position.
        /// </summary>
        private void OnOverlayClicked()
        {
            _overlay.gameObject.SetActive(false);

            View.ActivateButton.gameObject.SetActive(true);

            View.GetComponent<RectTransform>().anchoredPosition = _previousPosition;

            if (_nativeEdit != null)
            {
                // Force keyboard close.
                _nativeEdit.SetFocus(false);

                // Removes the component and clears the field, so the next activation attaches a
                // fresh one.
                Object.Destroy(_nativeEdit);
                _nativeEdit = null;

                // Brings back the input field's placeholder and text, but leaves it
                // non-interactable until the next activation.
                View.ChatInputField.placeholder.gameObject.SetActive(true);
                View.ChatInputField.textComponent.enabled = true;
                View.ChatInputField.enabled = true;
                View.ChatInputField.interactable = false;
            }
        }

        private void OnActivateButtonClicked()
        {
            _overlay.gameObject.SetActive(true);

            View.ActivateButton.gameObject.SetActive(false);

            // Keeps the current x and lifts the panel to y 270, for example from (0, -400) to (0,
            // 270).
            _previousPosition = View.GetComponent<RectTransform>().anchoredPosition;
            View.GetComponent<RectTransform>().anchoredPosition = new Vector2(_previousPosition.x, 270);

            // Only one native edit box exists at a time. Activating again without an overlay click
            // keeps the existing one.
            if (_nativeEdit == null)
            {
                View.ChatInputField.interactable = true;

                _nativeEdit = View.ChatInputField.gameObject.AddComponent<NativeEditBox>();
                _nativeEdit.withDoneButton = true;
                _nativeEdit.returnKeyType = NativeEditBox.ReturnKeyType.Done;
                // The keyboard's Done key sends through the same path as the send button.
                _nativeEdit.returnPressed += OnSendButtonClicked;
                _nativeEdit.SetFocus(true);
            }
        }

        /// <summary>
        /// The click sound plays even when the send is throttled. For example, with the last send
        /// at 10.0, a press at 11.2 is dropped (1.2 &lt; 1.5) and a press at 11.6 goes through.
        /// </summary>
        private void OnSendButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);

            if (_lastSentTime > 0 && Time.time - _lastSentTime < 1.5f)
                return;

            string text = View.ChatInputField.text;
            // The field is cleared before the empty check, so an empty send also leaves both
            // fields empty.
            View.ChatInputField.text = string.Empty;
            
            if (_nativeEdit != null)
            {
                _nativeEdit.text = string.Empty;
            }

            // While the empty-message alert is up, the native box is hidden. OnComplete shows it
            // again whichever button index closes the alert.
            if (string.IsNullOrEmpty(text))
            {
                if (_nativeEdit != null)
                {
                    _nativeEdit.SetVisible(false);
                }

                ShowAlert.Dispatch(new AlertVO()
                {
                    Text = LocalizationService._("Mesaj alanını boş bıraktınız."),
                    Buttons = new[]
                {
                new AlertButtonVO()
                {
                    Color = AlertButtonVO.AlertButtonColor.Red,
                    Text = LocalizationService._("KAPAT")
                }
            },
                    OnComplete = (index) =>
                    {
                        if (_nativeEdit != null)
                        {
                            _nativeEdit.SetVisible(true);
                        }
                    }
                });

                return;
            }

            // Messages go to the current game unless the room chat tab is showing.
            var room = RoomService.CurrentGame;
            if (View.RoomChatScroller.gameObject.activeSelf)
            {
                room = RoomService.CurrentRoom;
            }

            // The throttle clock starts only once non-empty text is about to be sent, so empty
            // attempts never delay the next real send.
            _lastSentTime = Time.time;

            // Whatever ChatService.Send returns is passed on unchanged to ShowChatResultMessage.
            ShowChatResultMessage.Dispatch(ChatService.Send(room, text));
        }

        /// <summary>
        /// Reacts only to the current game room. It rebuilds the user list and adds a system line
        /// to game chat with a white name and grey text.
        /// </summary>
        private void OnSmartFoxUserEnterRoom(Sfs2X.Entities.Room room, Sfs2X.Entities.User user, Sfs2X.Core.BaseEvent e)
        {
            if (RoomService.CurrentGame == null)
                return;
                
            if (room.Name != RoomService.CurrentGame.Name)
                return;

            UpdateUsers();

            AddChatLine(RoomService.CurrentGame, LocalizationService._("Sistem"), LocalizationService._("{0} masaya girdi.", UserHelper.ScreenName(user)), "#FFFFFF", "#666666");
        }

        private void OnSmartFoxUserExitRoom(Sfs2X.Entities.Room room, Sfs2X.Entities.User user, Sfs2X.Core.BaseEvent e)
        {
            if (RoomService.CurrentGame == null)
                return;
            
            if (room.Name != RoomService.CurrentGame.Name)
                return;

            // The leaver's row is destroyed and its entry removed before UpdateUsers runs, so a
            // user who has left keeps no row.
            if (_users.ContainsKey(user.Name))
            {
                Object.Destroy(_users[user.Name].gameObject);
                _users.Remove(user.Name);
            }

            UpdateUsers();

            AddChatLine(RoomService.CurrentGame, LocalizationService._("Sistem"), LocalizationService._("{0} masadan ayrıldı.", UserHelper.ScreenName(user)), "#FFFFFF", "#666666");
        }

        /// <summary>
        /// System messages always go to game chat, with red text. They are dropped when there is no
        /// current game.
        /// </summary>
        private void OnSystemMessageToChat(string message)
        {
            if (RoomService.CurrentGame == null)
                return;
            
            AddChatLine(RoomService.CurrentGame, LocalizationService._("Sistem"), message, "#FFFFFF", "#990000");
        }

        private void UpdateUsers()
        {
            if (RoomService.CurrentGame == null)
                return;
            
            // This is the list returned by UserList, and Sort reorders it in place.
            List<Sfs2X.Entities.User> users = RoomService.CurrentGame.UserList;

            CultureInfo culture = new CultureInfo("tr-TR");
            // If either user has a privilege of 3 or more, users with equal privilege sort by
            // name, and otherwise by privilege in descending order, with 3 ranked as 999. So 3
            // comes before 4 (999 against 4), and 4 comes before 1. When both users are below 3,
            // they sort by screen name, ignoring case under Turkish culture rules.
            users.Sort((a, b) =>
            {
                if (a.PrivilegeId >= 3 || b.PrivilegeId >= 3)
                {
                    if (a.PrivilegeId == b.PrivilegeId)
                    {
                        return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, culture);
                    }

                    int v1 = a.PrivilegeId;
                    int v2 = b.PrivilegeId;
                    if (v1 == 3)
                    {
                        v1 = 999;
                    }

                    if (v2 == 3)
                    {
                        v2 = 999;
                    }

                    return v1.CompareTo(v2) * -1;
                }

                return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, culture);
            });

            // Counts every user without "_R" in the name, including hidden users who get no row,
            // and the count is shared by both containers. Sibling indices therefore follow the
            // overall sorted order.
            int index = 0;
            foreach (var user in users)
            {
                // Names containing "_R" get no row and do not advance index.
                bool lightWeightUser = user.Name.IndexOf("_R") > -1;
                if (lightWeightUser)
                    continue;

                RectTransform rect = null;

                if (_users.ContainsKey(user.Name))
                {
                    rect = _users[user.Name].GetComponent<RectTransform>();
                    rect.SetSiblingIndex(index);

                    // The action button, which kicks the user, shows only on other users' rows and
                    // only when the local user owns the game.
                    _users[user.Name].ActionButton.gameObject.SetActive(!SmartFoxService.IsItMe(user) && IngameModel.AmIOwner);
                }
                else
                {
                    // A user is hidden only when settings data exists and Visible is not 1. A user
                    // with no settings data is shown.
                    bool hidden = false;
                    
                    UserSettingsHelper userSettings = new UserSettingsHelper(user);
                    if (userSettings.Data != null)
                    {
                        hidden = userSettings.Visible != 1;
                    }

                    if (!hidden)
                    {
                        var go = Object.Instantiate(View.UserItemPrefab);

                        // Players in the game go under UserContainer, and everyone else goes under
                        // SpectatorContainer.
                        if (user.IsPlayerInRoom(RoomService.CurrentGame))
                        {
                            go.transform.SetParent(View.UserContainer, false);
                        }
                        else
                        {
                            go.transform.SetParent(View.SpectatorContainer, false);
                        }

                        // Copies the loop variable so that each row's click handler keeps its own
                        // user.
                        var u = user;

                        var userItemView = go.GetComponent<IngameChatUserItemView>();

                        userItemView.UsernameText.text = UserHelper.ScreenName(user);

                        userItemView.ActionButton.onClick.AddListener(() =>
                        {
                            OnUserActionButtonClicked(u);
                        });

                        userItemView.ActionButton.gameObject.SetActive(!SmartFoxService.IsItMe(user) && IngameModel.AmIOwner);

                        _users.Add(user.Name, userItemView);

                        rect = userItemView.GetComponent<RectTransform>();
                        rect.SetSiblingIndex(index);
                    }
                }

                index++;
            }
        }

        /// <summary>
        /// Ownership is checked again at click time, because the button's visibility was set when
        /// the list was last updated.
        /// </summary>
        private void OnUserActionButtonClicked(Sfs2X.Entities.User user)
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);

            if (!IngameModel.AmIOwner)
                return;

            RoomService.KickUser(user);
        }

        /// <summary>
        /// Flips both scrollers and both selection markers together, so exactly one tab shows at a
        /// time.
        /// </summary>
        private void OnTabSwitcherButtonClicked()
        {
            bool state = View.GameChatScroller.gameObject.activeSelf;

            View.GameChatScroller.gameObject.SetActive(!state);
            View.GameChatSelected.SetActive(!state);

            View.RoomChatScroller.gameObject.SetActive(state);
            View.RoomChatSelected.SetActive(state);

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Accepts messages for either the current room or the current game.
        /// </summary>
        private void OnSmartFoxPublicMessage(Sfs2X.Entities.Room room, Sfs2X.Entities.User user, string message, Sfs2X.Core.BaseEvent e)
        {
            if (RoomService.CurrentGame == null)
                return;
            
            if (room.Name != RoomService.CurrentRoom.Name && room.Name != RoomService.CurrentGame.Name)
                return;

            // Nick colour, text colour and font type come from the event's "data" object. Without
            // that object they become empty strings.
            var data = e.Params["data"] as Sfs2X.Entities.Data.ISFSObject;
            string nickColor = data != null ? data.GetUtfString("nickColor") : string.Empty;
            string textColor = data != null ? data.GetUtfString("color") : string.Empty;
            string fontType = data != null ? data.GetUtfString("fontType") : string.Empty;

            AddChatLine(room, UserHelper.ScreenName(user), message, nickColor, textColor, fontType);
        }

        /// <summary>
        /// Lines for the current room go to the room scroller, and every other room goes to the
        /// game scroller. Lines with a null room or an empty user or message are dropped.
        /// </summary>
        private void AddChatLine(Sfs2X.Entities.Room room, string user, string message, string nickColor = "", string textColor = "", string font = "")
        {
            if (room == null || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(message))
                return;
            
            ScrollRect scroller = View.GameChatScroller;
            if (room.Name == RoomService.CurrentRoom.Name)
            {
                scroller = View.RoomChatScroller;
            }

            // Only a value that parses as a colour goes into a colour tag; any other value drops
            // the tag.
            Color parsed;
            if (string.IsNullOrEmpty(nickColor) || !ColorUtility.TryParseHtmlString(nickColor, out parsed)) nickColor = string.Empty;
            if (string.IsNullOrEmpty(textColor) || !ColorUtility.TryParseHtmlString(textColor, out parsed)) textColor = string.Empty;

            // Adds a space after each '<' so that user or message text does not form rich-text
            // tags. For example, user "Player1", nick colour "#FF0000", text colour "#0000FF" and
            // message "a<b" become "<color=#FF0000>Player1</color>: <color=#0000FF>a< b</color>".
            string builder = !string.IsNullOrEmpty(nickColor) ? "<color=" + nickColor + ">" + user.Replace("<", "< ") + "</color>" : user.Replace("<", "< ");
            builder += ": ";
            if (!string.IsNullOrEmpty(textColor)) 
            {
                builder += "<color=" + textColor + ">";
            }
            builder += message.Replace("<", "< ");
            if (!string.IsNullOrEmpty(textColor))
            {
                builder += "</color>";
            }
            GameObject go = Object.Instantiate(View.ChatItemPrefab);
            go.GetComponent<TextMeshProUGUI>().richText = true;
            go.GetComponent<TextMeshProUGUI>().text = builder;
            
            go.GetComponent<RectTransform>().SetParent(scroller.content, false);

            // Keep 50 max chat lines in scroller.
            if (scroller.content.childCount > 50)
            {
                int count = scroller.content.childCount;
                // With 53 children, i runs from 2 down to 0 and removes the three oldest lines.
                // Destroy takes effect at the end of the frame, so the indices do not shift during
                // the loop.
                for (int i = count - 51; i >= 0; i--)
                {
                    Object.Destroy(scroller.content.GetChild(i).gameObject);
                }
            }

            // Both scrollers are scrolled to the bottom, whichever one received the line.
            View.GameChatScroller.normalizedPosition = Vector2.zero;

            DOVirtual.DelayedCall(0.2f, () => {

                View.GameChatScroller.normalizedPosition = Vector2.zero;
            }, true);

            View.RoomChatScroller.normalizedPosition = new Vector2(0, 0);

            DOVirtual.DelayedCall(0.2f, () => {

                View.RoomChatScroller.normalizedPosition = Vector2.zero;
            }, true);
        }

        private void OnCloseButtonClicked()
        {
            // Only dispatches the close signal. This mediator does not hide the panel here.
            CloseIngameChatPanel.Dispatch();
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Removes the signal listeners so they stop reaching this mediator. The overlay is
        /// destroyed here because it sits outside the panel's own hierarchy.
        /// </summary>
        public override void OnRemove()
        {
            SmartFoxPublicMessage.RemoveListener(OnSmartFoxPublicMessage);
            SmartFoxUserEnterRoom.RemoveListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.RemoveListener(OnSmartFoxUserExitRoom);
            SystemMessageToChat.RemoveListener(OnSystemMessageToChat);

            if (_overlay != null && _overlay.gameObject != null)
            {
                Object.Destroy(_overlay.gameObject);
            }
        }

    }

}
