/*
 * Holds the UI references of one lobby card and the RoomVO it shows. LobbyItemViewMediator fills
 * the texts and wires the buttons, and LobbyContainerView reads VO.UserCount when it chooses the
 * starting card.
 */
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Signals.API;
using Sfs2X.Entities;
using Sfs2X.Core;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.Core.RoutineRunnerService.Interfaces;

namespace Assets.Game.Scripts.Views.HomeViews
{
    internal class LobbyItemView : View
    {
        /// <summary>
        /// While this is null, the mediator leaves the card's texts unchanged.
        /// </summary>
        [HideInInspector]
        public RoomVO VO;

        public TextMeshProUGUI BetRangeText;
        public TextMeshProUGUI MinEntryText;
        public TextMeshProUGUI UserCountText;
        public Button CreateGameButton;

        [Header("Localization")]
        public TextMeshProUGUI BetLabelText;
        public TextMeshProUGUI CreateGameButtonText;
    }
}
