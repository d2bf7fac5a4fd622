/*
 * Holds references for the in-game chat: the input field and its buttons, a scrolling message area
 * with a message prefab, and a user list with separate player and spectator containers plus a user
 * prefab.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
    class WebGLGameChatView : View
    {
        public InputField Input;
        public Button     SendButton;
        public Button     RoomUserListButton;
        public Button     RoomChatButton;

        [Header("Messages")]
        public ScrollRect   MessageArea;
        public GameObject   MessagePrefab;

        [Header("User List")]
        public ScrollRect UserList;
        public RectTransform UserContainer;
        public GameObject SpectatorsRoot;
        public RectTransform SpectatorContainer;
        public GameObject UserPrefab;
    }
}
