/*
 * Holds references for the outer WebGL layout; WebGLContainerViewMediator resizes Container, and
 * the other fields point at scene objects.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
    class WebGLContainerView : View
    {
        public RectTransform Container;
        public RectTransform ViewContainer;
        public GameObject ChatContainer;

        [Header("Background")]
        public GameObject Background;
        public GameObject Shadow;
    }
}
