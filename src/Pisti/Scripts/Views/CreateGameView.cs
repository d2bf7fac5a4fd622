/*
 * Holds the references of the create-table form: a bet field, three toggle groups, six switchers,
 * two buttons and the labels. It has no logic; CreateGameViewMediator fills the labels, prefills
 * the bet and reads every input when the form is accepted.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Pisti.Scripts.Views
{
    internal class CreateGameView : View
    {
        /// <summary>
        /// Must be set before the mediator registers; an empty name makes the form close itself at
        /// once.
        /// </summary>
        [HideInInspector] public string RoomName;

        [Header("Inputs")]
        public InputField BetInputField;
        
        /// <summary>
        /// Each toggle in these groups carries a UIItemValue, and the mediator sends the integer of
        /// the group's first active toggle.
        /// </summary>
        [Header("Toggles")]
        public ToggleGroup TypeToggleGroup;
        public ToggleGroup TimeToggleGroup;
        public ToggleGroup ScoreToggleGroup;
        
        [Header("Switchers")]
        public UISwitcher ChatsSwitcher;
        public UISwitcher SpectatorsSwitcher;
        public UISwitcher SpectatorChatSwitcher;
        public UISwitcher InviteOnlySwitcher;
        public UISwitcher BotsSwitcher;
        public UISwitcher SpectatorsEnabledSwitcher;
        
        [Header("Buttons")]
        public Button CloseButton;
        public Button AcceptButton;

        [Header("Localization")]
        public TextMeshProUGUI BetLabel;
        [Space(8)] public TextMeshProUGUI TypeLabel;
        public TextMeshProUGUI TypeCoopText;
        public TextMeshProUGUI TypeSingleText;
        [Space(8)] public TextMeshProUGUI TimeLabel;
        public TextMeshProUGUI TimeNoneText;
        [Space(8)] public TextMeshProUGUI ScoreLabel;
        [Space(8)] public TextMeshProUGUI ChatsLabel;
        public TextMeshProUGUI SpectatorsLabel;
        public TextMeshProUGUI SpectatorChatLabel;
        public TextMeshProUGUI InviteOnlyLabel;
        public TextMeshProUGUI BotsLabel;
        public TextMeshProUGUI SpectatorsEnabledLabel;
        [Space(8)] public TextMeshProUGUI CloseButtonText;
        public TextMeshProUGUI AcceptButtonText;
    }
}
