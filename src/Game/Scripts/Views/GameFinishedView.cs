/*
 * Holds the game-finished popup's UI references and the ISFSObject data it is given, which is
 * hidden from the inspector; the class defines no behaviour of its own.
 */
using TMPro;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.Views
{
    internal class GameFinishedView : View
    {
        [HideInInspector]
        public ISFSObject Data;
        public TextMeshProUGUI TitleText;
        public RectTransform Container;
        public RectTransform TimerBarMask;
        public Image TimerBar;
        public Button QuitButton;
        public Button AcceptButton;

        [Header("Localization")]
        public TextMeshProUGUI QuitButtonText;
        public TextMeshProUGUI AcceptButtonText;
    }
}
