/*
 * Holds the references of a panel with an info text, a close button and three card images, with no
 * logic of its own.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Pisti.Scripts.Views
{
    internal class HiddenCardsView : View
    {
        public TextMeshProUGUI InfoText;
        public Button CloseButton;
        public TextMeshProUGUI CloseButtonText;
        
        [Header("Containers")]
        public Image Card1;
        public Image Card2;
        public Image Card3;
    }
}
