using UnityEngine;
using Assets.Core.ViewManagerService.API.Components;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.MatchService.Services.VOs;
using Assets.Core.ViewManagerService.Services.Interfaces;
using UnityEngine.UI;
using Assets.Game.Scripts.ModelService.Services.Interfaces;
using Assets.Game.Scripts.Signals.ActivePowerUpsService.Signals;
using TMPro;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;

namespace Assets.Game.Scripts.Views
{
    /// <summary>
    /// Blips is a set of images for the bot-match layout, alongside the close and start buttons
    /// with their texts.
    /// </summary>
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
