/*
 * Holds inspector references for a scoreboard panel: a close button with its label, and a
 * cooperative section with two team totals and a label. It also holds per-user arrays of
 * containers, buttons, pictures and names, a score scroller with one container per team, and the
 * prefab and background sprites for score cells.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Game.Scripts.Views
{
    internal class ScoreboardView : View
    {
        public Button CloseButton;
        public TextMeshProUGUI CloseButtonText;

        [Header("Cooperative")]
        public RectTransform CooperativeContainer;
        [Space(5)]
        public RectTransform TotalScoresContainer;
        public TextMeshProUGUI TotalScoreTeam1, TotalScoreTeam2, TotalScoreLabel;
        [Space(5)]
        public GameObject[] UserContainer;
        public Button[] UserButton;
        public RawImage[] UserImage;
        public TextMeshProUGUI[] UsernameText;
        [Space(5)]
        public ScrollRect ScoreScroller;
        public RectTransform ScoreContainerTeam1, ScoreContainerTeam2;
        [Space(5)]
        public Sprite[] ScoreCellBackgrounds;
        public GameObject ScoreCellPrefab;
    }
}
