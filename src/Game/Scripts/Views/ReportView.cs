/*
 * Inspector references for the report form: mail and message fields, a screenshot preview, a type
 * dropdown, and send and close buttons.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class ReportView : View
    {
        public InputField MailInputField;
        public InputField TextInputField;
        public RawImage Screenshot;
        public Dropdown TypeDropdown;
        public Button SendButton;
        public Button CloseButton;

        /// <summary>
        /// Text fields for the localized title and send-button label.
        /// </summary>
        [Header("Localization")]
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI SendButtonText;
    }
}
