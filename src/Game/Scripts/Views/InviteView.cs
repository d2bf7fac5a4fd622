/*
 * Holds the invite list window's close button, the scroller that receives one item per user, the
 * item prefab and the title.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    class InviteView : View
    {
        public Button CloseButton;
        public ScrollRect Scroller;
        public GameObject InviteUserItemPrefab;
        [Header("Localization")]
        public TextMeshProUGUI TitleText;
    }
}
