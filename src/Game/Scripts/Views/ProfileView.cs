/*
 * Holds the serialized references of a user's profile popup: action buttons, the profile picture
 * parts, user and VIP details, statistic label/value pairs and the button captions. It has no
 * logic of its own; other code fills the texts and wires the buttons.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    /// <summary>
    /// Profile popup of one user; the creator sets User right after creating the view.
    /// </summary>
    internal class ProfileView : View
    {
        /// <summary>
        /// This is a runtime value, not a scene reference, so it is hidden in the Inspector. It is
        /// null until the creator assigns it.
        /// </summary>
        [HideInInspector]
        public User User;

        [Header("Prefabs")]
        public GameObject AdminPanelPrefab;

        [Header("Buttons")]
        public Button OverlayButton;
        public Button CloseButton;
        public Button ReportButton;
        public Button BlockButton;
        public Button AddFriendButton;
        public Button ChatButton;
        public Button SendGiftButton;
        public Button AdminPanelButton;

        [Header("Picture")]
        public Button ProfilePictureButton;
        public RawImage ProfilePicture;
        public Button ProfilePictureOverlay;
        public RawImage ProfilePictureBig;
        public RectTransform ProfilePictureAlert;
        public TextMeshProUGUI ProfilePictureAlertText;

        [Header("User")]
        public TextMeshProUGUI UsernameText;
        public TextMeshProUGUI ChipsText;
        /// <summary>
        /// VIPInfo and VIPOwnInfo are GameObjects so each block can be shown or hidden as a whole,
        /// apart from the text inside it.
        /// </summary>
        public GameObject VIPInfo;
        public TextMeshProUGUI VIPText;
        public GameObject VIPOwnInfo;
        public TextMeshProUGUI VIPTimeLeftText;

        /// <summary>
        /// Each statistic pairs a Label (its caption) with a Text (its value). Renaming any of
        /// these serialized fields as they stand, such as SuccessAvarage or FriendCountText, drops
        /// their assignments in the scene and prefab.
        /// </summary>
        [Header("Statistics")]
        public TextMeshProUGUI WinCountLabel;
        public TextMeshProUGUI WinCountText;
        public TextMeshProUGUI TotalGameCountLabel;
        public TextMeshProUGUI TotalGameCountText;
        public TextMeshProUGUI SuccessAvarageLabel;
        public TextMeshProUGUI SuccessAvarageText;
        public TextMeshProUGUI PotCountLabel;
        public TextMeshProUGUI PotCountText;
        public TextMeshProUGUI BiggestPotLabel;
        public TextMeshProUGUI BiggestPotText;
        public TextMeshProUGUI LevelLabel;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI FriendsCountLabel;
        public TextMeshProUGUI FriendCountText;
        public TextMeshProUGUI CountryLabel;
        public TextMeshProUGUI CountryText;

        /// <summary>
        /// These are the captions of the buttons above, one each except OverlayButton and
        /// ProfilePictureButton, so they can be set per language.
        /// </summary>
        [Header("Localization")]
        public TextMeshProUGUI CloseButtonText;
        public TextMeshProUGUI ReportButtonText;
        public TextMeshProUGUI BlockButtonText;
        public TextMeshProUGUI AddFriendButtonText;
        public TextMeshProUGUI ChatButtonText;
        public TextMeshProUGUI SendGiftButtonText;
        public TextMeshProUGUI AdminPanelButtonText;
    }
}
