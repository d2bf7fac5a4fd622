/*
 * Holds scene references for the in-game table, set in the Unity inspector, with no logic of its
 * own. It covers the seat containers, the dealer and stack anchors, the card prefab and the
 * sprites.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Pisti.Scripts.Views
{
    internal class IngameView : View
    {
        public GameObject HandCountPrefab;

        public Animator PistiAnimator;

        /// <summary>
        /// Header only groups the fields below it in the inspector and has no effect at runtime.
        /// </summary>
        [Header("Containers")]
        public RectTransform BottomCardContainer;
        public RectTransform RightCardContainer;
        public RectTransform TopCardContainer;
        public RectTransform LeftCardContainer;
        public RectTransform CenterCardContainer;

        public RectTransform Dealer;

        [Header("Card Stacks")]
        public RectTransform BottomCardStack;
        public RectTransform TopCardStack;
        public RectTransform RightCardStack;

        [Header("Cards")]
        public GameObject CardPrefab;

        public Sprite CardBack;
        public Sprite CardShadow;
        public Sprite CardEmpty;

        public Sprite[] CardClubs;
        public Sprite[] CardDiamonds;
        public Sprite[] CardSpades;
        public Sprite[] CardHearts;
    }
}
