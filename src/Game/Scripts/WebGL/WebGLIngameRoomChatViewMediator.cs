/*
 * Drives the movable room chat window that the table chat opens. It stays hidden until
 * OpenIngameChatPanel fires, and its close button hides it again. Messages are sent to
 * RoomService.CurrentRoom rather than the game, and incoming public messages appear only for that
 * room and only while a game is current. Dragging uses the mover button's pointer events, which
 * store the pointer-to-window offset, together with Update, which follows the mouse while button 0
 * is held. Line building, color normalization, the 50-line cap and the scroll-to-bottom step work
 * as in the table chat mediator.
 */
using System;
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
using JetBrains.Annotations;
using Sfs2X.Core;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Game.Scripts.WebGL
{
    internal class WebGLIngameRoomChatViewMediator : Mediator
    {
        [Inject] public WebGLIngameRoomChatView View { get; set; }

        [Inject] public SmartFoxPublicMessageSignal SmartFoxPublicMessage { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public IIngameModel IngameModel { get; set; }
        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public ShowAlertSignal ShowAlert { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public IChatService ChatService { get; set; }
        [Inject] public IRoutineRunnerService RoutineRunnerService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        [Inject] public SystemMessageToChatSignal SystemMessageToChat { get; set; }
        [Inject] public ShowChatResultMessageSignal ShowChatResultMessage { get; set; }
        [Inject] public OpenIngameChatPanelSignal OpenIngameChatPanel { get; set; }

        /// <summary>
        /// _lastSentTime drives the same 1.5 s throttle as the table chat, with 0 meaning no send
        /// yet. _moveButtonDown is true while a drag is in progress, and _mouseDiff is the
        /// pointer-to-window offset.
        /// </summary>
        private float _lastSentTime;
        private bool _moveButtonDown;
        private Vector2 _mouseDiff = Vector2.zero;

        public override void OnRegister()
        {
            SmartFoxPublicMessage.AddListener(OnSmartFoxPublicMessage);
            SystemMessageToChat.AddListener(OnSystemMessageToChat);
            // The table chat's room chat button opens this window.
            OpenIngameChatPanel.AddListener(OnOpenIngameChatPanel);

            // view events
            View.Input.onEndEdit.AddListener(OnEndEdit);
            View.SendButton.onClick.AddListener(OnSendButtonClicked);
            View.CloseButton.onClick.AddListener(OnCloseButtonClicked);
            // Drag start and end come from the UIPointerHandlers component on the mover button.
            View.MoverButton.GetComponent<UIExtensions.UIPointerHandlers>().PointerDown +=
                delegate(PointerEventData e) { OnMoveButton(true); };
            View.MoverButton.GetComponent<UIExtensions.UIPointerHandlers>().PointerUp +=
                delegate(PointerEventData e) { OnMoveButton(false); };


            // The window starts hidden until OpenIngameChatPanel fires.
            View.gameObject.SetActive(false);
        }

        private Vector2 GetPositionOfMouse()
        {
            Vector2 point;
            // The null camera argument is what Unity expects for a screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                View.transform.parent.GetComponent<RectTransform>(),
                Input.mousePosition, null, out point);
            // Pointer point in the parent's local space converted to world space; OnMoveButton and
            // Update compare it with the window's world position.
            return View.transform.parent.TransformPoint(point);
        }

        private void OnMoveButton(bool down)
        {
            // The offset is recorded on both down and up so Update keeps the window at the same
            // spot under the pointer. E.g. a window at (100,200) with the pointer at (130,210)
            // gives (30,10); moving the pointer to (200,250) puts the window at (170,240).
            _mouseDiff = GetPositionOfMouse() -
                         (Vector2) View.GetComponent<RectTransform>().position;
            _moveButtonDown = down;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (_moveButtonDown)
            {
                // Polling mouse button 0 also ends the drag when the button is released without a
                // PointerUp reaching the mover.
                _moveButtonDown = Input.GetMouseButton(0);
                if (_moveButtonDown)
                {
                    View.transform.position = GetPositionOfMouse() - _mouseDiff;
                }
            }
        }

        private void OnOpenIngameChatPanel()
        {
            View.gameObject.SetActive(true);
        }

        private void OnCloseButtonClicked()
        {
            View.gameObject.SetActive(false);
        }

        private void OnEndEdit(string str)
        {
            // Sends only when editing ended through Return, keypad Enter or Submit this frame, not
            // when focus was lost by a click.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown("Submit"))
                OnSendButtonClicked();
        }

        private void OnSendButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click);

            // A send within 1.5 s of the last accepted one is ignored and the text stays in the
            // field; the first send always passes.
            if (_lastSentTime > 0 && (Time.time - _lastSentTime) < 1.5f)
                return;

            string input = View.Input.text;
            View.Input.text = string.Empty;

            // An empty field alerts without updating _lastSentTime.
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

            // Unlike the table chat, the message goes to RoomService.CurrentRoom.
            ShowChatResultMessage.Dispatch(ChatService.Send(RoomService.CurrentRoom, input));
        }


        private void OnSystemMessageToChat(string message)
        {
            // System messages appear only while a game is current.
            if (RoomService.CurrentGame == null)
                return;

            AddChatLine(LocalizationService._("Sistem"), message, "#990000", "#990000");
        }


        private void OnSmartFoxPublicMessage(Room room, User user, string message, BaseEvent e)
        {
            // Lines appear only while a game is current, and only for the room held in
            // CurrentRoom.
            if (RoomService.CurrentGame == null)
                return;

            if (room.Name != RoomService.CurrentRoom.Name)
                return;

            // Missing style data leaves all three values empty, so the line has no color tags.
            var data = e.Params["data"] as Sfs2X.Entities.Data.ISFSObject;
            string nickColor = data?.GetUtfString("nickColor") ?? string.Empty;
            string color = data?.GetUtfString("color") ?? string.Empty;
            string font = data?.GetUtfString("fontType") ?? string.Empty;

            AddChatLine(UserHelper.ScreenName(user), message, nickColor, color, font);
        }


        private static string NormalizeColor(string color)
        {
            Color parsed;
            // Parsable HTML colors become #RRGGBBAA; anything else becomes empty and means no
            // color tag.
            return !string.IsNullOrEmpty(color) && ColorUtility.TryParseHtmlString(color, out parsed)
                ? "#" + ColorUtility.ToHtmlStringRGBA(parsed)
                : string.Empty;
        }

        private void AddChatLine(string user, string message, string nickColor = "", string textColor = "", string font = "")
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(message))
                return;

            nickColor = NormalizeColor(nickColor);
            textColor = NormalizeColor(textColor);

            var target = View.MessageArea;
            // A space after each '<' keeps typed tags from being parsed; only the color tags added
            // here take effect.
            var text = (!string.IsNullOrEmpty(nickColor) ? "<color=" + nickColor + ">" + user.Replace("<", "< ") + "</color>" : user.Replace("<", "< ")) +
                          ": ";
            if (!string.IsNullOrEmpty(textColor))
                text += "<color=" + textColor + ">";
            text += message.Replace("<", "< ");
            if (!string.IsNullOrEmpty(textColor))
                text += "</color>";


            GameObject instance = Instantiate(View.MessagePrefab);
            instance.GetComponent<TextMeshProUGUI>().richText = true;
            instance.GetComponent<TextMeshProUGUI>().text = text;
            instance.GetComponent<RectTransform>().SetParent(target.content, false);

            // Keeps the log near 50 lines; e.g. 51 children destroys indices 1 and 0, and the
            // deferred Destroy keeps the indices valid.
            if (target.content.childCount > 50)
            {
                int count = target.content.childCount;
                for (var i = count - 50; i >= 0; i--)
                {
                    Destroy(target.content.GetChild(i).gameObject);
                }
            }

            // The scroll to the bottom is repeated after 0.2 s so it still holds once the content
            // has grown.
            target.normalizedPosition = Vector2.zero;
            DOVirtual.DelayedCall(0.2f, () =>
            {
                target.normalizedPosition = Vector2.zero;

            });
        }

        /// <summary>
        /// Unsubscribes the server, system and open signals; view listeners are not removed here.
        /// </summary>
        public override void OnRemove()
        {
            SmartFoxPublicMessage.RemoveListener(OnSmartFoxPublicMessage);
            SystemMessageToChat.RemoveListener(OnSystemMessageToChat);
            OpenIngameChatPanel.RemoveListener(OnOpenIngameChatPanel);
        }
    }
}
