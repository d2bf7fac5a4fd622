/*
 * Builds and keeps the list of users in the current room, and lets the panel be dragged. On
 * register and whenever a user enters the current room, UpdateUsers sorts the room's users,
 * creates a row for each new visible user and reorders existing rows. When a user exits, only that
 * user's row is destroyed. Dragging starts on a MoverButton press when Movable is set, and Update
 * then follows the mouse until the left button is released.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using JetBrains.Annotations;
using Sfs2X.Core;
using Sfs2X.Entities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using System.Globalization;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomUserListViewMediator : Mediator
    {
        [Inject]
        public RoomUserListView View { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }

        [Inject]
        public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }

        bool _moveButtonDown = false;
        Vector2 _mouseDiff = Vector2.zero;
        /// <summary>
        /// Keyed by user Name, this is the only record of which rows exist. Users who got no row
        /// are absent from it.
        /// </summary>
        Dictionary<string, RoomUserListItemView> _users = new Dictionary<string, RoomUserListItemView>();

        public override void OnRegister()
        {
            SmartFoxUserEnterRoom.AddListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.AddListener(OnSmartFoxUserExitRoom);
            
            View.UserListText.text = LocalizationService._("Salondakiler");
            
            UpdateUsers();

            View.MoverButton.GetComponent<UIExtensions.UIPointerHandlers>().PointerDown += (e) => OnMoveButton(true);
            View.MoverButton.GetComponent<UIExtensions.UIPointerHandlers>().PointerUp += (e) => OnMoveButton(false);
        }

        /// <summary>
        /// Passing null as the camera treats the mouse position as screen-overlay coordinates.
        /// </summary>
        Vector2 GetPositionOfMouse()
        {
            // Mouse position is converted into the parent's local space and then to world space
            // before being compared with the panel's world position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(View.transform.parent.GetComponent<RectTransform>(), Input.mousePosition, null, out var pos);
            return View.transform.parent.TransformPoint(pos);
        }
        void OnMoveButton(bool down)
        {
            if (!View.Movable) return;
            // The offset between mouse and panel is stored so the panel moves with the grab point
            // instead of jumping its pivot to the cursor.
            _mouseDiff = GetPositionOfMouse() - (Vector2) View.GetComponent<RectTransform>().position;
            _moveButtonDown = down;
        }

        [UsedImplicitly]
        void Update()
        {
            if (!_moveButtonDown) return;
            // Polling the left button each frame ends the drag once it is released, independent of
            // PointerUp.
            _moveButtonDown = Input.GetMouseButton(0);
            if (_moveButtonDown)
            {
                View.transform.position = GetPositionOfMouse() - _mouseDiff;
            }
        }

        void OnSmartFoxUserEnterRoom(Room room, User user, BaseEvent e)
        {
            if (RoomService.CurrentRoom == null) return;
            // Rooms are matched by Name, not by object.
            if (room.Name != RoomService.CurrentRoom.Name) return;
            UpdateUsers();
        }

        void OnSmartFoxUserExitRoom(Room room, User user, BaseEvent e)
        {
            if (RoomService.CurrentRoom == null) return;
            if (room.Name != RoomService.CurrentRoom.Name) return;
            // Users who never got a row are ignored here.
            if (_users.ContainsKey(user.Name))
            {
                Object.Destroy(_users[user.Name].gameObject);
                _users.Remove(user.Name);
            }
        }

        void UpdateUsers()
        {
            if (RoomService.CurrentRoom == null) return;

            var users = RoomService.CurrentRoom.UserList;
            var culture = new CultureInfo("tr-TR");
            // If either user has PrivilegeId 3 or more, equal ids sort by screen name and unequal
            // ids sort descending, with 3 counted as 999 so it comes first. For a=3, b=5 the
            // values are 999 and 5, CompareTo gives 1, and negating it gives -1, so a comes first.
            // When both ids are below 3, only the case-insensitive tr-TR screen name counts.
            users.Sort((a,b) =>
            {
                if (a.PrivilegeId >= 3 || b.PrivilegeId >= 3)
                {
                    if (a.PrivilegeId == b.PrivilegeId)
                    {
                        return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, culture);
                    }
                    else
                    {
                        var mA = a.PrivilegeId == 3 ? 999 : a.PrivilegeId;
                        var mB = b.PrivilegeId == 3 ? 999 : b.PrivilegeId;
                        
                        return mA.CompareTo(mB) * -1;
                    }
                }
                else
                {
                    return string.Compare(UserHelper.ScreenName(a), UserHelper.ScreenName(b), true, culture);
                }
            });

            var index = 0;
            foreach (var user in users)
            {
                RectTransform rect = null;
                // Existing rows are only moved; their own item mediator refreshes their contents
                // from variable updates.
                if (_users.ContainsKey(user.Name))
                {
                    rect = _users[user.Name].GetComponent<RectTransform>();
                    rect.SetSiblingIndex(index);
                }
                else
                {
                    var hidden = false;
                    var settings = new UserSettingsHelper(user);
                    // Without settings data a user is shown. With settings data, only Visible
                    // equal to 1 shows them. A hidden user gets no row and is checked again on the
                    // next update.
                    if (settings.Data != null) hidden = settings.Visible != 1;

                    if (!hidden)
                    {
                        var item = Object.Instantiate(View.ItemPrefab);
                        // Passing false keeps the prefab's local layout once it is placed under
                        // the scroller content.
                        item.transform.SetParent(View.Scroller.content, false);
                        var comp = item.GetComponent<RoomUserListItemView>();
                        comp.User = user;
                        _users.Add(user.Name, comp);
                        rect = comp.GetComponent<RectTransform>();
                        rect.SetSiblingIndex(index);
                    }
                }
                // index counts hidden users too, so sibling indices follow the sorted room list
                // rather than the visible rows.
                index++;
            }
        }

        public override void OnRemove()
        {
            // Only the signal listeners are released here; the rows stay in place.
            SmartFoxUserEnterRoom.RemoveListener(OnSmartFoxUserEnterRoom);
            SmartFoxUserExitRoom.RemoveListener(OnSmartFoxUserExitRoom);
        }
    }
}
