/*
 * Runs a draggable private chat window. It listens for chat, block, vibration and room enter/exit
 * signals and keeps one user-list row per conversation partner, keyed by user name. It tracks a
 * single active user, whose messages are rendered into the scroller. OnRegister wires listeners
 * and buttons, creates the overlay and starts Check, which on later frames either destroys the
 * view or builds rows and dispatches SwitchToUsersChatPanel. Most partner changes go through that
 * signal, whose handler resets the picture, the messages and the input state. While typing is
 * active, a NativeEditBox is added to the input field, and the overlay removes it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Views.PrivateChatViews;
using Assets.UIExtensions;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using DG.Tweening;
using JetBrains.Annotations;
using Sfs2X.Core;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class PrivateChatViewMediator : Mediator
    {
        #region Injections
    
        [Inject]
        public PrivateChatView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        
        [Inject]
        public IChatService ChatService { get; set; }

        [Inject]
        public IUserProfileService UserProfileService { get; set; }

        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public UserBlockedSignal UserBlocked { get; set; }

        [Inject]
        public CloseUsersChatPanelSignal CloseUsersChatPanel { get; set; } 
        
        [Inject]
        public SwitchToUsersChatPanelSignal SwitchToUsersChatPanel { get; set; }
         
        [Inject]
        public PrivateMessageSignal PrivateMessage { get; set; }

        [Inject]
        public VibrationReceivedSignal VibrationReceived { get; set; }
        
        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }
        
        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }
        
        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }
        
        [Inject]
        public ShowChatResultMessageSignal ShowChatResultMessage { get; set; }


        #endregion
        
        /// <summary>
        /// True from a press on the move button until the left mouse button is released; Update
        /// reads it to drag the window.
        /// </summary>
        private bool _moveButtonDown;
        /// <summary>
        /// Offset between the pointer and the window position, captured on press so the window
        /// keeps its grab point instead of jumping to the pointer.
        /// </summary>
        private Vector2 _mouseDiff = Vector2.zero;
        /// <summary>
        /// Name of the user whose chat is shown, or null for none. The enter/exit handlers reset it
        /// to null so the switch handler does not take its same-user early return.
        /// </summary>
        private string _activeUser;
        /// <summary>
        /// Rows keyed by user name. CreateUserRow skips names already present, so there is at most
        /// one row per user.
        /// </summary>
        private Dictionary<string, PrivateChatUserItemView> _buttons = new Dictionary<string, PrivateChatUserItemView>();
        /// <summary>
        /// Indexes into the active chat's Messages that already have a line on screen; cleared
        /// together with those lines.
        /// </summary>
        private List<int> _messages = new List<int>();
        /// <summary>
        /// Pending profile picture load. Its listeners are removed on every switch so a late
        /// texture for the previous partner is not applied.
        /// </summary>
        private IPromise<Texture2D> _picturePromise;
        private NativeEditBox _nativeEdit;
        /// <summary>
        /// Time.time of the last sent message. Zero means nothing was sent yet, so the first send
        /// is never throttled.
        /// </summary>
        private float _lastSentTime;
        private float _lastVibrationSentTime;
        /// <summary>
        /// Window position saved before it is raised for typing; the overlay click restores it.
        /// </summary>
        private Vector2 _previousPosition = Vector2.zero;
        /// <summary>
        /// Button created from OverlayPrefab under the view's parent; clicking it leaves typing
        /// mode.
        /// </summary>
        private Button _overlay;

        public override void OnRegister()
        {
            UserBlocked.AddListener(OnUserBlocked);
            CloseUsersChatPanel.AddListener(OnCloseUsersChatPanel);
            SwitchToUsersChatPanel.AddListener(OnSwitchToUsersChatPanel);
            PrivateMessage.AddListener(OnPrivateMessage);
            VibrationReceived.AddListener(OnVibrationReceived);
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            
            // The window starts hidden; Check or Show makes it visible.
            View.gameObject.SetActive(false);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            // Press and release both recompute the pointer offset; only the press turns dragging
            // on.
            View.MoveButton.GetComponent<UIPointerHandlers>().PointerDown += (e) => { OnMoveButton(true); };
            View.MoveButton.GetComponent<UIPointerHandlers>().PointerUp += (e) => { OnMoveButton(false); };
            View.MinimizeButton.onClick.AddListener(OnMinimizeButtonClicked);
            View.ReportButton.onClick.AddListener(OnReportButtonClicked);
            View.BlockButton.onClick.AddListener(OnBlockButtonClicked);
            View.VibrationButton.onClick.AddListener(OnVibrationButtonClicked);
            View.SendButton.onClick.AddListener(OnSendButtonClicked);
            View.ActivateButton.onClick.AddListener(OnActivateButtonClicked);

            // Captured here so that an overlay click before any activation still has a valid
            // position to restore.
            _previousPosition = View.GetComponent<RectTransform>().anchoredPosition;

            // Parented to the view's parent, so it is a sibling of the window rather than a child;
            // OnRemove destroys it explicitly.
            _overlay = Instantiate(View.OverlayPrefab).GetComponent<Button>();
            _overlay.GetComponent<RectTransform>().SetParent(View.GetComponent<RectTransform>().parent, false);
            _overlay.onClick.AddListener(OnOverlayClicked);
            _overlay.gameObject.SetActive(false);

            // The row is created before the dispatch, so the switch handler finds it in _buttons
            // and activates it instead of adding it as unread.
            View.OpenUsersPanelSignal.AddListener(user =>
            {
                CreateUserRow(user);
                SwitchToUsersChatPanel.Dispatch(user.Name);
            });
            View.ShowSignal.AddListener(Show);

            View.BlockButtonText.text = LocalizationService._("Engelle");
            View.VibrationButtonText.text = LocalizationService._("Titreşim");
            View.ReportButtonText.text = LocalizationService._("Ş");
            View.SendButtonText.text = LocalizationService._("Gönder");
            View.UserListTitle.text = LocalizationService._("Sohbet Listesi");
            View.ChatInputField.placeholder.GetComponent<Text>().text = LocalizationService._("Mesajınızı giriniz...");

            // Check waits a frame before deciding whether the window has anything to show.
            RoutineRunnerService.StartCoroutine(Check());
        }

        /// <summary>
        /// When the active partner joins the current room, _activeUser is cleared so the switch
        /// re-runs in full and re-enables the controls and placeholder.
        /// </summary>
        private void OnSmartFoxUserEnterRoom(Room room, User user, BaseEvent e)
        {
            if (RoomService.CurrentRoom != room) return;
            if (user.Name != _activeUser) return;
            var id = _activeUser;
            _activeUser = null;
            SwitchToUsersChatPanel.Dispatch(id);
        }

        /// <summary>
        /// Same reset as on enter; the re-run then finds the partner outside the room and disables
        /// the send, block, vibration and activate controls.
        /// </summary>
        private void OnSmartFoxUserExitRoom(Room room, User user, BaseEvent e)
        {
            if (RoomService.CurrentRoom != room) return;
            if (user.Name != _activeUser) return;
            var id = _activeUser;
            _activeUser = null;
            SwitchToUsersChatPanel.Dispatch(id);
        }
        
        private void Show()
        {
            View.gameObject.SetActive(true);
            RoutineRunnerService.StartCoroutine(FixChatInput());
        }
        
        /// <summary>
        /// Each call starts again at 202, so the input canvas ends at 203 half a second later
        /// instead of climbing on repeated calls.
        /// </summary>
        private System.Collections.IEnumerator FixChatInput()
        {
            View.ChatInputCanvas.sortingOrder = 202;
            yield return new WaitForSeconds(0.5f);
            View.ChatInputCanvas.sortingOrder++;
        }
        
        /// <summary>
        /// Leaves typing mode. It restores the saved window position and removes the native editor.
        /// The Unity input field is re-enabled but left non-interactable until the activate button
        /// is pressed again.
        /// </summary>
        private void OnOverlayClicked()
        {
            _overlay.gameObject.SetActive(false);
            View.ActivateButton.gameObject.SetActive(true);
            View.GetComponent<RectTransform>().anchoredPosition = _previousPosition;

            if (_nativeEdit != null)
            {
                _nativeEdit.SetFocus(false);
                Destroy(_nativeEdit);
                _nativeEdit = null;
                
                View.ChatInputField.placeholder.gameObject.SetActive(true);
                View.ChatInputField.textComponent.enabled = true;
                View.ChatInputField.enabled = true;
                View.ChatInputField.interactable = false;
            }
        }

        /// <summary>
        /// Enters typing mode. It saves the current position and moves the window to y 470 while
        /// keeping x: at (120, -300) the position is saved and the window moves to (120, 470).
        /// </summary>
        private void OnActivateButtonClicked()
        {
            _overlay.gameObject.SetActive(true);
            View.ActivateButton.gameObject.SetActive(false);
            _previousPosition = View.GetComponent<RectTransform>().anchoredPosition;
            View.GetComponent<RectTransform>().anchoredPosition = new Vector2(_previousPosition.x, 470);

            // The editor is added only when none exists, so repeated activations do not stack
            // components or returnPressed handlers.
            if (_nativeEdit == null)
            {
                View.ChatInputField.interactable = true;
                _nativeEdit = View.ChatInputField.gameObject.AddComponent<NativeEditBox>();
                _nativeEdit.withDoneButton = true;
                _nativeEdit.returnKeyType = NativeEditBox.ReturnKeyType.Done;
                // The keyboard's Done key goes through the same send path and the same throttle as
                // the button.
                _nativeEdit.returnPressed += OnSendButtonClicked;
                _nativeEdit.SetFocus(true);
            }
            
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }
        
        /// <summary>
        /// Sends are throttled to one per 1.5 seconds: if the last send was at 10.0, a press at
        /// 11.2 is ignored (1.2 &lt; 1.5) and one at 11.6 goes through.
        /// </summary>
        private void OnSendButtonClicked()
        {
            if (_lastSentTime > 0 && Time.time - _lastSentTime < 1.5f) return;
            var message = View.ChatInputField.text;
            // The field is cleared before the empty check, so rejected input is discarded as well.
            View.ChatInputField.text = string.Empty;
            if (_nativeEdit != null) _nativeEdit.text = string.Empty;
            if (string.IsNullOrEmpty(message))
            {
                // The native editor is hidden while the alert is up and shown again from the
                // alert's OnComplete.
                if(_nativeEdit != null) _nativeEdit.SetVisible(false);
                ShowAlert.Dispatch(new AlertViews.AlertVO
                {
                    Text = LocalizationService._("Mesaj alanını boş bıraktınız."),
                    Buttons = new AlertViews.AlertButtonVO[]
                    {
                        new AlertViews.AlertButtonVO
                        {
                            Color = AlertViews.AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("KAPAT")
                        }
                    },
                    OnComplete = index =>
                    {
                        if(_nativeEdit != null) _nativeEdit.SetVisible(true);
                    }
                });
                // Empty attempts return before _lastSentTime is set, so they do not start the
                // throttle.
                return;
            }
            _lastSentTime = Time.time;
            ShowChatResultMessage.Dispatch(ChatService.Send(_activeUser, message));
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Only vibrations from the active partner react. A stored "vibration" value of 0 turns off
        /// both the sound and the shake; the default is 1.
        /// </summary>
        private void OnVibrationReceived(User user)
        {
            if (user.Name != _activeUser) return;
            if (PersistenceService.GetInt("vibration", 1) == 0) return;
            PlayAudio.Dispatch(Sounds.Instance.Vibration, 1f);
            View.GetComponent<RectTransform>().DOShakeAnchorPos(duration: 1f, strength: 40);
        }

        /// <summary>
        /// Messages from others play a sound and add an unread row when the sender has none; an
        /// existing row gets no unread animation here. Only the active chat is re-rendered.
        /// </summary>
        private void OnPrivateMessage(User user, PrivateChatMessageVO vo)
        {
            if (!SmartFoxService.IsItMe(user))
            {
                PlayAudio.Dispatch(Sounds.Instance.Chat, 1f);
                CreateUserRow(user, true);
            }
            if (user.Name != _activeUser) return;
            UpdateChatMessages();
        }

        /// <summary>
        /// Renders incrementally: indexes already in _messages are skipped, so a normal call only
        /// appends new messages, while clear=true wipes every line first.
        /// </summary>
        private void UpdateChatMessages(bool clear = false)
        {
            var chat = ChatService.GetPrivateChat(_activeUser);
            if (chat == null || clear)
            {
                _messages.Clear();
                for (var i = 0; i < View.ChatListScroller.content.childCount; i++)
                {
                    // Destroy takes effect at the end of the frame, so childCount stays constant
                    // during this loop.
                    Destroy(View.ChatListScroller.content.GetChild(i).gameObject);
                }
                if (chat == null) return;
            }
            const int limit = 50;
            var start = 0;
            var end = chat.Messages.Count;
            // Only the last 50 messages are shown: with 120 messages, start is 70 and indexes 70
            // to 119 are rendered.
            if (end > limit)
            {
                start = end - limit;
            }
            for (var i = start; i < end; i++)
            {
                if (_messages.IndexOf(i) > -1) continue;
                _messages.Add(i);
                var nickColor = ColorTagValue(chat.Messages[i].NickColor);
                var messageColor = ColorTagValue(chat.Messages[i].Color);
                // A space is inserted after every "<" in names and text, so "<b>x" becomes "< b>x"
                // and cannot open a rich text tag. Color tags are added only for values accepted
                // by ColorTagValue.
                var value = !string.IsNullOrEmpty(nickColor) ?
                    "<color="+nickColor+">" + chat.Messages[i].Name.Replace("<", "< ") + "</color>" : 
                    chat.Messages[i].Name.Replace("<", "< ");
                value += ": ";
                if (!string.IsNullOrEmpty(messageColor)) value += "<color=" + messageColor + ">";
                value += chat.Messages[i].Message.Replace("<", "< ");
                if (!string.IsNullOrEmpty(messageColor)) value += "</color>";
                AddLine(value);
            }
        }

        /// <summary>
        /// Returns the input unchanged when Unity can parse it as an HTML color, such as "#FF0000"
        /// or "red"; otherwise returns null, which produces no tag.
        /// </summary>
        private static string ColorTagValue(string color)
        {
            Color parsed;
            return !string.IsNullOrEmpty(color) && ColorUtility.TryParseHtmlString(color, out parsed) ? color : null;
        }

        /// <summary>
        /// Scrolls to the bottom at once and again 0.2 seconds later on unscaled time, covering
        /// layout changes after the line is added.
        /// </summary>
        private void AddLine(string text)
        {
            var go = Instantiate(View.ChatItemPrefab);
            go.GetComponent<TextMeshProUGUI>().richText = true;
            go.GetComponent<TextMeshProUGUI>().text = text;
            go.GetComponent<RectTransform>().SetParent(View.ChatListScroller.content, false);
            View.ChatListScroller.normalizedPosition = Vector2.zero;
            DOVirtual.DelayedCall(0.2f, () =>
            {
                View.ChatListScroller.normalizedPosition = Vector2.zero;
            }, true);
        }

        /// <summary>
        /// Clears the chat and removes the row entry. If the closed chat was active, switching
        /// moves to the first remaining key, or the view is destroyed when none is left.
        /// </summary>
        private void OnCloseUsersChatPanel(string id)
        {
            ChatService.ClearChat(id);
            _buttons.Remove(id);
            if(id != _activeUser) return;
            if (_buttons.Count > 0)
            {
                var first = _buttons.Keys.First();
                SwitchToUsersChatPanel.Dispatch(_buttons[first].Id);
            }
            else
            {
                ViewManagerService.Destroy(View);
            }
        }

        private void OnUserBlocked(string id, int type)
        {
            // Only the active partner's block label is updated.
            if (id != _activeUser) return;
            // A type of 1 or 3 (both ways) means blocked by the local user, so the button offers to unblock.
            View.BlockButtonText.text = type == 1 || type == 3
                ? LocalizationService._("Engeli Aç")
                : LocalizationService._("Engelle");
        }

        private void OnReportButtonClicked()
        {
            ViewManagerService.Create<ReportView>(null);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Toggles the block, passing the opposite of the current blocked state.
        /// </summary>
        private void OnBlockButtonClicked()
        {
            if (_activeUser == null) return;
            UserProfileService.Block(_activeUser, !this.SmartFoxService.Me.IsBlocked(_activeUser));
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Vibrations are limited to one per 5 seconds, inclusive: after a vibration at 20.0, a
        /// press at 25.0 is refused. The refusal appears as a red chat line rather than an alert.
        /// </summary>
        private void OnVibrationButtonClicked()
        {
            if (_activeUser == null) return;
            if (_lastVibrationSentTime > 0 && Time.time - _lastVibrationSentTime <= 5f)
            {
                AddLine("<color=#FF0000>" + LocalizationService._("Bu sıklıkla titreşim gönderemezsiniz.") + "</color>");
                return;
            }
            _lastVibrationSentTime = Time.time;
            ShowChatResultMessage.Dispatch(ChatService.SendVibration(_activeUser));
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnSwitchToUsersChatPanel(string id)
        {
            // The chat panel is shown even when the same user is chosen again, which undoes a
            // minimize.
            View.ChatPanel.gameObject.SetActive(true);
            if (_activeUser == id) return;
            _activeUser = id;
            User user = SmartFoxService.Client.UserManager.GetUserByName(_activeUser);
            View.UsernameText.text = user.ScreenName();
            View.BlockButtonText.text = this.SmartFoxService.Me.IsBlocked(_activeUser)
                ? LocalizationService._("Engeli Aç")
                : LocalizationService._("Engelle");
            
            // An existing row is activated; otherwise a new unread row is added, unless the user
            // is missing or is the local user.
            if (_buttons.ContainsKey(_activeUser))
            {
                _buttons[_activeUser].SetActive(true);
            }
            else if (user != null && !SmartFoxService.IsItMe(user))
            {
                CreateUserRow(user, true);
            }

            // Listeners of the previous load are dropped before the picture is cleared.
            if (_picturePromise != null) _picturePromise.RemoveAllListeners();
            _picturePromise = null;
            View.ProfilePicture.texture = null;

            if (user != null)
            {
                _picturePromise = ProfilePictureService.Load(user, false).Then(texture =>
                {
                    // The view or picture may be gone when the texture arrives, so both are
                    // checked first.
                    if (View != null && View.ProfilePicture != null) View.ProfilePicture.texture = texture;
                });
            }
            
            // A full redraw, because _messages held indexes from the previous partner's chat.
            UpdateChatMessages(true);

            // A missing partner or one outside the current room leaves typing mode, disables the
            // controls and shows the offline placeholder; otherwise everything is re-enabled.
            if (user == null || !user.IsJoinedInRoom(RoomService.CurrentRoom))
            {
                OnOverlayClicked();
                View.ChatInputField.text = string.Empty;
                View.ActivateButton.interactable = false;
                View.SendButton.interactable = false;
                View.BlockButton.interactable = false;
                View.VibrationButton.interactable = false;
                View.ChatInputField.placeholder.GetComponent<Text>().text = LocalizationService._("Bu kullanıcı şuan çevrimdışı.");
            }
            else
            {
                View.ActivateButton.interactable = true;
                View.SendButton.interactable = true;
                View.BlockButton.interactable = true;
                View.VibrationButton.interactable = true;
                View.ChatInputField.placeholder.GetComponent<Text>().text = LocalizationService._("Mesajınızı giriniz...");
            }
        }

        /// <summary>
        /// Runs one frame after registration. With no View.User and no chats, the view is
        /// destroyed. Otherwise rows are built for every partner except the local user, and after
        /// another frame View.User or the first chat is selected.
        /// </summary>
        private System.Collections.IEnumerator Check()
        {
            yield return null;
            if (View.User == null && ChatService.GetPrivateChats().Count == 0)
            {
                ViewManagerService.Destroy(View);
            }
            else
            {
                var chats = ChatService.GetPrivateChats();
                var enumerator = chats.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (SmartFoxService.IsItMe(enumerator.Current.Value.User)) continue;
                    CreateUserRow(enumerator.Current.Value.User);
                }
                yield return null;
                if (View.User != null && !SmartFoxService.IsItMe(View.User))
                {
                    CreateUserRow(View.User);
                    SwitchToUsersChatPanel.Dispatch(View.User.Name);
                }
                else if (ChatService.GetPrivateChats().Count > 0)
                {
                    var id = ChatService.GetPrivateChats().First().Key;
                    CreateUserRow(ChatService.GetPrivateChat(id).User);
                    SwitchToUsersChatPanel.Dispatch(ChatService.GetPrivateChat(id).User.Name);
                }
                View.gameObject.SetActive(true);
                // Runs the sorting fix inline, so this routine ends after its half-second wait.
                yield return FixChatInput();
            }
        }

        /// <summary>
        /// Toggles only the chat panel; the rest of the window stays visible.
        /// </summary>
        private void OnMinimizeButtonClicked()
        {
            View.ChatPanel.gameObject.SetActive(!View.ChatPanel.gameObject.activeSelf);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Hides rather than destroys the window, so Show can reactivate it with its rows intact.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            View.gameObject.SetActive(false);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        /// <summary>
        /// Converts the mouse position into the parent's local space, using no camera, and back to
        /// world space, so the result is comparable with transform.position.
        /// </summary>
        private Vector2 GetPositionOfMouse()
        {
            Vector2 position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(View.transform.parent.GetComponent<RectTransform>(),
                Input.mousePosition, null, out position);
            return View.transform.parent.TransformPoint(position);
        }

        private void OnMoveButton(bool down)
        {
            _mouseDiff = GetPositionOfMouse() - (Vector2)View.GetComponent<RectTransform>().position;
            _moveButtonDown = down;
        }

        /// <summary>
        /// Called by Unity each frame. Dragging lasts while the left button is held, so a release
        /// anywhere ends it even without a PointerUp.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            if (!_moveButtonDown) return;
            _moveButtonDown = Input.GetMouseButton(0);
            if (_moveButtonDown)
            {
                View.transform.position = GetPositionOfMouse() - _mouseDiff;
            }
        }

        /// <summary>
        /// Does nothing for names already present, so the unread flag only affects a newly created
        /// row.
        /// </summary>
        private void CreateUserRow(User user, bool unread = false)
        {
            if (_buttons.ContainsKey(user.Name)) return;
            var go = Instantiate(View.UserItemPrefab);
            var view = go.GetComponent<PrivateChatUserItemView>();
            view.Id = user.Name;
            view.UsernameText.text = user.ScreenName();
            if(unread) view.UnreadAnimation(true);
            go.GetComponent<RectTransform>().SetParent(View.UserListScroller.content, false);
            _buttons.Add(user.Name, view);
        }

        /// <summary>
        /// Mirrors the signal listeners added in OnRegister. The overlay is destroyed here because
        /// it is a sibling of the view, not a child.
        /// </summary>
        public override void OnRemove()
        {
            UserBlocked.RemoveListener(OnUserBlocked);
            CloseUsersChatPanel.RemoveListener(OnCloseUsersChatPanel);
            SwitchToUsersChatPanel.RemoveListener(OnSwitchToUsersChatPanel);
            PrivateMessage.RemoveListener(OnPrivateMessage);
            VibrationReceived.RemoveListener(OnVibrationReceived);
            SmartFoxUserEnterRoom.RemoveListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.RemoveListener(OnSmartFoxUserExitRoom);
            if (_overlay != null && _overlay.gameObject != null)
            {
                Destroy(_overlay.gameObject);
            }
        }
    }
}
