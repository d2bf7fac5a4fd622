/*
 * Holds inspector-wired references for the settings screen, which the settings mediator reads and
 * writes; the view itself has no logic.
 */
using Assets.Game.Scripts.Views.SettingsViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class SettingsView : View
    {
        public Button BackButton;

        public UISwitcher InvitesSwitcher;
        public UISwitcher PrivateChatSwitcher;
        public UISwitcher SoundsSwitcher;
        public UISwitcher ChatBubblesSwitcher;
        public UISwitcher VibrationSwitcher;
        /// <summary>
        /// HideFromListsSwitcher is checked when the user is hidden, the inverse of the stored
        /// Visible flag, and is interactable only for VIP users.
        /// </summary>
        public UISwitcher HideFromListsSwitcher;
        public UISwitcher MusicSwitcher;
        public Button ColorsButton;

        /// <summary>
        /// ColorPickerContainer must carry a CanvasGroup, which the mediator fades, and clicking it
        /// closes the picker. Each select indicator is reparented under the chosen color button.
        /// </summary>
        [Header("Color Picker")]
        public Button ColorPickerContainer;
        public Image NickColorSelectIndicator;
        public SettingsColorButtonView[] NickColorButtons;
        public Image TextColorSelectIndicator;
        public SettingsColorButtonView[] TextColorButtons;

        [Header("Localization")]
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI InvitesText;
        public TextMeshProUGUI PrivateChatText;
        public TextMeshProUGUI SoundsText;
        public TextMeshProUGUI ChatBubblesText;
        public TextMeshProUGUI VibrationText;
        public TextMeshProUGUI HideFromListsText;
        public TextMeshProUGUI MusicsText;
        public TextMeshProUGUI ColorsText;
        public TextMeshProUGUI ColorsButtonText;
        public TextMeshProUGUI NickColorText;
        public TextMeshProUGUI TextColorText;
    }
}
