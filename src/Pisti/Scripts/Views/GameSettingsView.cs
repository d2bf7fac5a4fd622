/*
 * Displays the table settings. The top texts show bet, time, type and score, the bottom switchers
 * mirror the boolean settings, and the labels get localized text; GameSettingsViewMediator fills
 * all of them.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Pisti.Scripts.Views
{
    internal class GameSettingsView : View
    {
        public Button CloseButton;
        
        [Header("Top")]
        public TextMeshProUGUI BetText;
        public TextMeshProUGUI TimeText;
        public TextMeshProUGUI TypeText;
        public TextMeshProUGUI ScoreText;
        
        /// <summary>
        /// The mediator only sets these switchers from the settings and never reads them back.
        /// </summary>
        [Header("Bottom")]
        public UISwitcher ChatsSwitcher;
        public UISwitcher SpectatorChatSwitcher;
        public UISwitcher SpectatorsSwitcher;
        public UISwitcher InviteOnlySwitcher;
        public UISwitcher BotsSwitcher;
        public UISwitcher SpectatorsEnabledSwitcher;
        
        [Header("Localization")]
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BetLabel;
        public TextMeshProUGUI TimeLabel;
        public TextMeshProUGUI TypeLabel;
        public TextMeshProUGUI ScoreLabel;
        public TextMeshProUGUI ChatsLabel;
        public TextMeshProUGUI SpectatorChatLabel;
        public TextMeshProUGUI SpectatorsLabel;
        public TextMeshProUGUI InviteOnlyLabel;
        public TextMeshProUGUI BotsLabel;
        public TextMeshProUGUI SpectatorsEnabledLabel;
    }
}
