/*
 * Holds the UI references for the bot-game panel: a status text, an array of blip images, and
 * close and start buttons with their labels. It has no behaviour of its own.
 */
using UnityEngine;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using UnityEngine.UI;
using TMPro;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;

namespace Assets.Game.Scripts.Views
{
    internal class PlayWithBotsView : View
    {
        public TextMeshProUGUI Text;
        public Image[] Blips;

        [Header("Buttons")]
        public Button CloseButton;
        public TextMeshProUGUI CloseButtonText;
        public Button StartButton;
        public TextMeshProUGUI StartButtonText;
    }
}
