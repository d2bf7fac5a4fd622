/*
 * Adds WebGL-only inspector references to the in-game view: a hide list and the room chat
 * container.
 */
using Assets.Game.Scripts.Views;
using UnityEngine;

namespace Assets.Game.Scripts.WebGL
{
    internal class WebGLIngameView : IngameView
    {
        [Header("WebGL")]
        public GameObject[] HideList;
        public GameObject RoomChatContainer;
    }
}
