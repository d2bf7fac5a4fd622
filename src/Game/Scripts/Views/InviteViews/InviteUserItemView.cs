/*
 * Holds one invite list entry's picture, name and points texts, and the invite button with its
 * label, all set in the Inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.InviteViews
{
    class InviteUserItemView : MonoBehaviour
    {
        public RawImage ProfilePicture;
        public TextMeshProUGUI UsernameText;
        public TextMeshProUGUI ChipsText;
        public Button InviteButton;
        [Header("Localization")]
        public TextMeshProUGUI InviteButtonText;
    }
}
