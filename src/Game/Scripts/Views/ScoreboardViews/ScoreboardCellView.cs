/*
 * Holds the score and hand-label texts of one scoreboard cell.
 */
using TMPro;
using UnityEngine;

namespace Assets.Game.Scripts.Views.ScoreboardViews
{
    internal class ScoreboardCellView : MonoBehaviour
    {
        public TextMeshProUGUI ScoreText;
        public TextMeshProUGUI TurnText;
    }
}
