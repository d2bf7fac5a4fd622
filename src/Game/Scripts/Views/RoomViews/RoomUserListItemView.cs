/*
 * Holds the widgets of one user row in the room's user list. It also holds the sprites
 * RoomUserListItemViewMediator picks from: a normal background, gender-specific VIP backgrounds
 * and icons, and privilege icons indexed by the user's PrivilegeId.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomUserListItemView : View
    {
        /// <summary>
        /// Set in code by RoomUserListViewMediator when it creates the row, so it is hidden from
        /// the inspector.
        /// </summary>
        [HideInInspector] public User User;
        public Texture2D DefaultProfilePicture;
        public RawImage ProfilePictureRawImage;
        public GameObject GameContainer;
        public TextMeshProUGUI GameNumberText;
        public TextMeshProUGUI UsernameText;
        public TextMeshProUGUI ChipsText;
        public UnityEngine.UI.Image Icon;

        [Header("Backgrounds")]
        public Sprite UserNormal;
        public Sprite UserVipMale;
        public Sprite UserVipMaleIcon;
        public Sprite UserVipFemale;
        public Sprite UserVipFemaleIcon;
        [Header("Privilige Icons (Admin Icons)")]
        public Sprite[] PrivilegeIcons;
    }
}
