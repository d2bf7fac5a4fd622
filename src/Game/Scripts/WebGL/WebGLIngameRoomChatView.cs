/*
 * Holds the room chat window's inspector references: input, send, close and drag buttons, plus the
 * message scroll area and line prefab.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
    internal class WebGLIngameRoomChatView : View
    {
        public InputField Input;
        public Button SendButton;
        public Button CloseButton;
        public Button MoverButton;

        [Header("Messages")]
        public ScrollRect MessageArea;
        public GameObject MessagePrefab;
    }
}
