/*
 * Runs the in-game table chat panel. It shows the panel when the local user enters a game room and
 * keeps a sorted list of player and spectator rows for the current game. It also appends colored
 * system lines and public-message lines to a scroll area. SmartFox room signals drive the flow: a
 * join is forwarded to the enter handler as the local user, each enter or exit re-sorts the rows
 * through UpdateUsers and posts a system line, and the local user's exit empties every panel.
 * _users maps user names to row views and is the state that UpdateUsers, the exit handler and the
 * clear path keep in step with the containers. Sending passes a 1.5 s throttle before ChatService,
 * and the room chat button hands off to the separate room chat window through a signal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.IngameViews;
using Assets.Game.Scripts.Views.RoomViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
    internal class WebGLGameChatViewMediator : Mediator
    {
        [Inject]
        public WebGLGameChatView View { get; set; }

        [Inject]
        public SmartFoxPublicMessageSignal SmartFoxPublicMessage { get; set; }

        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }

        [Inject]
        public SmartFoxRoomJoinSignal SmartFoxRoomJoin { get; set; }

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

        [Inject]
        public OpenIngameChatPanelSignal OpenIngameChatPanel { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        /// <summary>
        /// Time.time of the last accepted send; 0 means nothing has been sent yet, which the
        /// throttle treats as no limit.
        /// </summary>
        private float _lastSentTime;
        /// <summary>
        /// Keyed by SmartFox user name and holding only rows that were actually created, so bots
        /// and hidden users never have an entry.
        /// </summary>
        private readonly Dictionary<string, IngameChatUserItemView> _users = new Dictionary<string, IngameChatUserItemView>();


        public override void OnRegister()
        {
            // OnRemove removes these five signal listeners; the view listeners added below stay
            // attached.
            SmartFoxPublicMessage.AddListener(OnSmartFoxPublicMessage);
            SmartFoxRoomJoin.AddListener(OnSmartFoxRoomJoin);
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            SystemMessageToChat.AddListener(OnSystemMessageToChat);

            // view events
            View.Input.onEndEdit.AddListener(OnEndEdit);
            View.SendButton.onClick.AddListener(OnSendButtonClicked);
            View.RoomChatButton.onClick.AddListener(OnRoomChatButtonClicked);
            View.RoomUserListButton.onClick.AddListener(OnRoomUserListButtonClicked);

            // The spectator block and the whole panel start hidden; the panel appears when the
            // local user enters a game room, and UpdateUsers shows the spectator block once it has
            // rows.
            View.SpectatorsRoot.SetActive(false);
            View.gameObject.SetActive(false);
        }


        private void OnRoomChatButtonClicked()
        {
            // WebGLIngameRoomChatViewMediator listens for this signal and shows its window.
            OpenIngameChatPanel.Dispatch();
        }

        private void OnRoomUserListButtonClicked()
        {
            // Looks up the single registered RoomUserListView and returns quietly if there is
            // none.
            RoomUserListView roomUserListView = ViewManagerService.GetOnly<RoomUserListView>();

            if (roomUserListView == null || roomUserListView.gameObject == null)
                return;

            roomUserListView.gameObject.SetActive(true);

            if (roomUserListView.transform.parent == null || roomUserListView.transform.parent.gameObject == null)
                return;

            // The list itself is always activated but its parent is toggled, so repeated clicks
            // open and close it through the parent.
            roomUserListView.transform.parent.gameObject.SetActive(!roomUserListView.transform.parent.gameObject.activeSelf);


        }


        private void OnEndEdit(string str)
        {
            // onEndEdit also fires when focus is lost; sending only when Return, keypad Enter or
            // Submit went down this frame keeps a click elsewhere from sending.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown("Submit"))
                OnSendButtonClicked();
        }

        private void OnSendButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);

            // A send within 1.5 s of the last accepted one is ignored and the typed text stays,
            // since the field is cleared only after this check. E.g. last send at 10.0 s and a
            // click at 11.0 s gives 1.0 < 1.5, so it returns; at 11.6 s it goes ahead.
            if (_lastSentTime > 0 && (Time.time - _lastSentTime) < 1.5f)
                return;

            string input = View.Input.text;
            View.Input.text = string.Empty;

            // An empty field shows a localized alert and leaves _lastSentTime unchanged, so it
            // never starts the throttle window.
            if (string.IsNullOrEmpty(input))
            {
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Mesaj alanını boş bıraktınız."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("KAPAT"),
                        },
                    }
                });
                return;
            }

            _lastSentTime = Time.time;
            // The message goes to the current game room, and ChatService's result is passed on
            // through ShowChatResultMessage.
            ShowChatResultMessage.Dispatch(ChatService.Send(RoomService.CurrentGame, input));
        }

        private void OnSmartFoxRoomJoin(Room room, BaseEvent e)
        {
            // A join is handled as the local user entering, so the same path shows the panel,
            // updates the rows and posts the entry line.
            OnSmartFoxUserEnterRoom(room, SmartFoxService.Me, e);
        }

        private void OnSmartFoxUserEnterRoom(Room room, User user, BaseEvent e)
        {
            if (!room.IsGame)
                return;

            if (SmartFoxService.IsItMe(user))
            {
                // The panel is shown for any game room the local user enters, before the check
                // against the current game.
                View.gameObject.SetActive(true);
            }

            // The rows and the system line are handled only for the current game; with no current
            // game nothing more happens.
            if (RoomService.CurrentGame == null)
                return;

            if (room.Name != RoomService.CurrentGame.Name)
                return;

            this.UpdateUsers();

            AddChatLine(LocalizationService._("Sistem"), LocalizationService._("{0} masaya girdi.", UserHelper.ScreenName(user)), "#009900", "#666666");
        }

        private void OnSmartFoxUserExitRoom(Room room, User user, BaseEvent e)
        {
            if (!room.IsGame)
                return;

            if (SmartFoxService.IsItMe(user))
            {
                View.gameObject.SetActive(false);
            }

            if (SmartFoxService.IsItMe(user))
            {
                // When the local user leaves the current game, or any game while none is current,
                // the panel is wiped: all message lines, player rows and spectator rows, then the
                // spectator block and _users. It returns without posting a line.
                if (RoomService.CurrentGame == null || room.Name == RoomService.CurrentGame.Name)
                {
                    // Each loop walks backwards; Destroy is deferred to the end of the frame, so
                    // childCount and the indices stay stable during the loop.
                    for (var i = View.MessageArea.content.childCount - 1; i >= 0; i--)
                    {
                        var transformChild = View.MessageArea.content.GetChild(i);
                        if (transformChild == null || transformChild.gameObject == null)
                            continue;

                        Destroy(transformChild.gameObject);
                    }

                    for (var i = View.UserContainer.childCount - 1; i >= 0; i--)
                    {
                        var transformChild = View.UserContainer.GetChild(i);
                        if (transformChild == null || transformChild.gameObject == null)
                            continue;

                        Destroy(transformChild.gameObject);
                    }

                    for (var i = View.SpectatorContainer.childCount - 1; i >= 0; i--)
                    {
                        var transformChild = View.SpectatorContainer.GetChild(i);
                        if (transformChild == null || transformChild.gameObject == null)
                            continue;

                        Destroy(transformChild.gameObject);
                    }

                    View.SpectatorsRoot.SetActive(false);
                    // Clearing _users keeps it in step with the destroyed rows, so the next
                    // UpdateUsers creates fresh ones.
                    _users.Clear();

                    return;
                }
            }

            // Another user leaving is handled only for the current game room.
            if (RoomService.CurrentGame == null)
                return;

            if (room.Name != RoomService.CurrentGame.Name)
                return;

            // Removes the leaving user's row before re-sorting, so UpdateUsers does not reposition
            // a stale row; at once, so it no longer counts as a spectator row there.
            if (_users.ContainsKey(user.Name))
            {
                DestroyImmediate(_users[user.Name].gameObject);
                _users.Remove(user.Name);
            }

            this.UpdateUsers();

            AddChatLine(LocalizationService._("Sistem"), LocalizationService._("{0} masadan ayrıldı.", UserHelper.ScreenName(user)), "#999900", "#666666");

        }

        private void OnSystemMessageToChat(string message)
        {
            // System messages are dropped outside a game and shown in dark red for both the name
            // and the text.
            if (RoomService.CurrentGame == null)
                return;

            AddChatLine(LocalizationService._("Sistem"), message, "#990000", "#990000");
        }


        /// <summary>
        /// Syncs the row views with CurrentGame.UserList. It sorts the list, then walks it to
        /// create rows for new visible users and reorder existing rows by sibling index.
        /// </summary>
        private void UpdateUsers()
        {
            if (RoomService.CurrentGame == null)
                return;

            List<User> userList = RoomService.CurrentGame.UserList;

            // Screen names compare case-insensitively under Turkish culture rules.
            CultureInfo culture = new CultureInfo("tr-TR");

            userList.Sort((a,b) =>
            {
                // If either user has privilege 3 or higher, privilege decides unless both are
                // equal. Privilege 3 is mapped to 999 and the result is negated so the higher
                // value comes first. E.g. privileges 3, 5, 4 and 1 sort as 3, 5, 4, 1. If both are
                // below 3, only screen names decide.
                if (a.PrivilegeId >= 3 || b.PrivilegeId >= 3)
                {
                    if (a.PrivilegeId == b.PrivilegeId)
                        return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, culture);

                    int a1 = a.PrivilegeId == 3 ? 999 : a.PrivilegeId;
                    int b1 = b.PrivilegeId == 3 ? 999 : b.PrivilegeId;

                    return a1.CompareTo(b1) * -1;
                }

                 return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, culture);
            });

            // childIndex counts every non-bot user in sorted order, hidden ones included, and is
            // used as the sibling index in whichever container holds the row.
            int childIndex = 0;
            foreach (User user in userList)
            {
                // Names containing "_R" count as bots: they get no row and do not advance
                // childIndex.
                var isBot = user.Name.IndexOf("_R", StringComparison.Ordinal) > -1;
                if (isBot)
                    continue;

                RectTransform rUser = null;
                // Existing rows are only reordered and have their action button visibility
                // recomputed; their container, labels and colors stay as first set.
                if (_users.ContainsKey(user.Name))
                {
                    rUser = _users[user.Name].GetComponent<RectTransform>();
                    rUser.SetSiblingIndex(childIndex);

                    // The action button shows only on other users' rows, and only when the local
                    // user owns the table.
                    _users[user.Name].ActionButton.gameObject.SetActive(!SmartFoxService.IsItMe(user) && IngameModel.AmIOwner);
                }

                else
                {
                    // Without settings data the user counts as visible. With data, any Visible
                    // value other than 1 hides the user, who then gets no row and no _users entry,
                    // so the check repeats on every pass.
                    bool hidden = false;
                    var ush = new UserSettingsHelper(user);
                    if (ush.Data != null)
                    {
                        hidden = ush.Visible != 1;
                    }

                    if (!hidden)
                    {
                        GameObject uiUserChild = Instantiate(View.UserPrefab);
                        // Players in the game go under UserContainer and everyone else under
                        // SpectatorContainer.
                        if (user.IsPlayerInRoom(RoomService.CurrentGame))
                        {
                            uiUserChild.transform.SetParent(View.UserContainer, false);
                        }
                        else
                        {
                            uiUserChild.transform.SetParent(View.SpectatorContainer, false);
                        }

                        // Local copy captured by this row's click handler.
                        User user1 = user;
                        var ingameUserItem = uiUserChild.GetComponent<IngameChatUserItemView>();

                        // Gender code "m" shows the male VIP icon, "f" shows the female one, and
                        // anything else shows neither.
                        ingameUserItem.VIPIconMale.SetActive(UserHelper.IsVIP(user)  && UserHelper.Gender(user).ToLower() == "m");
                        ingameUserItem.VIPIconFemale.SetActive(UserHelper.IsVIP(user) && UserHelper.Gender(user).ToLower() == "f");
                        ingameUserItem.UsernameText.color = HexToColorHelper.ToColor(ush.NickColor);
                        ingameUserItem.UsernameText.text = UserHelper.ScreenName(user);
                        ingameUserItem.ScoreText.text = CasualNumberHelper.ToCasual(UserHelper.Points(user));
                        ingameUserItem.ActionButton.onClick.AddListener(() => { OnUserActionButtonClicked(user1); });
                        ingameUserItem.ActionButton.gameObject.SetActive(!SmartFoxService.IsItMe(user) && IngameModel.AmIOwner);

                        // Add would throw on a duplicate name, which the ContainsKey branch above
                        // rules out.
                        _users.Add(user.Name, ingameUserItem);
                        rUser = ingameUserItem.GetComponent<RectTransform>();
                        rUser.SetSiblingIndex(childIndex);
                    }
                }

                childIndex++;
            }

            // Rows removed with Destroy earlier in this frame still count toward childCount here.
            View.SpectatorsRoot.SetActive(View.SpectatorContainer.childCount > 0);
        }

        private void OnUserActionButtonClicked(User user)
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);

            // Ownership is checked again at click time, because button visibility only changes
            // when UpdateUsers runs.
            if (!IngameModel.AmIOwner)
                return;

            RoomService.KickUser(user);
         
        }

        private void OnSmartFoxPublicMessage(Room room, User user, string message, BaseEvent e)
        {
            if (RoomService.CurrentGame == null)
                return;

            if (room.Name != RoomService.CurrentGame.Name)
                return;

            // Optional style data from the server event. If it is absent or of another type, data
            // is null and all three values become empty, so the line gets no color tags.
            var data = e.Params["data"] as Sfs2X.Entities.Data.ISFSObject;
            string nickColor = data?.GetUtfString("nickColor") ?? string.Empty;
            string color = data?.GetUtfString("color") ?? string.Empty;
            string font = data?.GetUtfString("fontType") ?? string.Empty;

            AddChatLine(UserHelper.ScreenName(user), message, nickColor, color, font);
        }


        /// <summary>
        /// Accepts any HTML color Unity can parse and returns it as #RRGGBBAA, e.g. "#009900"
        /// becomes "#009900FF"; empty or unparsable input returns empty, which AddChatLine treats
        /// as no color.
        /// </summary>
        private static string NormalizeColor(string color)
        {
            Color parsed;
            return !string.IsNullOrEmpty(color) && ColorUtility.TryParseHtmlString(color, out parsed)
                ? "#" + ColorUtility.ToHtmlStringRGBA(parsed)
                : string.Empty;
        }

        private void AddChatLine(string user, string message, string nickColor = "", string textColor = "", string font = "")
        {
            // Lines with an empty sender or empty text are skipped.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(message))
                return;

            nickColor = NormalizeColor(nickColor);
            textColor = NormalizeColor(textColor);

            var target = View.MessageArea;
            // A space after each '<' in the name and message stops TextMeshPro from reading typed
            // tags, e.g. "<b>hi" shows as "< b>hi"; only the color tags added here take effect.
            var text = (!string.IsNullOrEmpty(nickColor) ? "<color=" + nickColor + ">" + user.Replace("<", "< ") + "</color>" : user.Replace("<", "< ")) +
                          ": ";
            if (!string.IsNullOrEmpty(textColor))
                text += "<color=" + textColor + ">";
            text += message.Replace("<", "< ");
            if (!string.IsNullOrEmpty(textColor))
                text += "</color>";


            GameObject instance = Instantiate(View.MessagePrefab);
            // Rich text must be on for the color tags to render.
            instance.GetComponent<TextMeshProUGUI>().richText = true;
            instance.GetComponent<TextMeshProUGUI>().text = text;
            instance.GetComponent<RectTransform>().SetParent(target.content, false);

            // Above 50 children, the lines from index count-50 down to 0 are destroyed, e.g. 51
            // children destroys indices 1 and 0; the deferred Destroy keeps the indices valid
            // during the loop.
            if (target.content.childCount > 50)
            {
                int count = target.content.childCount;
                for (var i = count - 50; i >= 0; i--)
                {
                    Destroy(target.content.GetChild(i).gameObject);
                }
            }

            // Scrolls to the bottom now and again after 0.2 s through DOTween, so the bottom
            // position still holds once the content has grown for the new line.
            target.normalizedPosition = Vector2.zero;
            DOVirtual.DelayedCall(0.2f, () =>
            {
                target.normalizedPosition = Vector2.zero;

            });

        }

        public override void OnRemove()
        {
            SmartFoxPublicMessage.RemoveListener(OnSmartFoxPublicMessage);
            SmartFoxRoomJoin.RemoveListener(OnSmartFoxRoomJoin);
            SmartFoxUserEnterRoom.RemoveListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.RemoveListener(OnSmartFoxUserExitRoom);
            SystemMessageToChat.RemoveListener(OnSystemMessageToChat);
        }
        
    }
}
