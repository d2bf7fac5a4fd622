/*
 * Holds the scroller and row prefab that AdminMarqueeViewMediator fills with marquee message rows.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews {
    class AdminMarqueeView : View {
        public ScrollRect Scroller;
        public GameObject ListItemPrefab;
    }
}
