/*
 * Holds the inspector references for a profile admin panel: title and close controls, plus
 * separate containers and controls for kicking, chat blocking, adding or setting chips, and
 * banning with a duration and a reason. ProfileViewMediator instantiates this panel from a prefab
 * under the profile view and assigns User right after.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.UIExtensions;
using Sfs2X.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.ProfileViews
{
    class ProfileAdminPanelView : View
    {
        /// <summary>
        /// Hidden from the inspector because it is set in code after instantiation, not in the
        /// prefab.
        /// </summary>
        [HideInInspector]
        public User User;

        public TextMeshProUGUI TitleText;
        public Button CloseButton;
        public TextMeshProUGUI CloseButtonText;

        /// <summary>
        /// Header and Space only group and separate these fields in the inspector and have no
        /// effect at runtime.
        /// </summary>
        [Header("Containers")]
        public GameObject ContainerChatKick;
        public GameObject ContainerChat;
        public GameObject ContainerKick;
        
        [Space(10)]
        public GameObject ContainerChip;
        public GameObject ContainerChipAdd;
        public GameObject ContainerChipSet;

        [Space(10)]
        public GameObject ContainerBan;

        [Header("Kick")]
        public Button KickButton;
        public TextMeshProUGUI KickButtonText;
        public TextMeshProUGUI KickInfoText;
        
        [Header("Block Chat")]
        public UISwitcher BlockRoomChatSwitcher;
        public TextMeshProUGUI BlockRoomChatSwitcherText;
        public UISwitcher BlockAllChatSwitcher;
        public TextMeshProUGUI BlockAllChatSwitcherText;

        [Header("Chips")]
        public Button ChipsAddButton;
        public TextMeshProUGUI ChipsAddButtonText;
        public TextMeshProUGUI ChipsAddLabel;
        public TextMeshProUGUI ChipsAddInfoText;

        [Space(10)]
        public Button ChipsSetButton;
        public TextMeshProUGUI ChipsSetButtonText;
        public TextMeshProUGUI ChipsSetLabel;
        public TextMeshProUGUI ChipsSetInfoText;

        [Header("Ban")]
        public ToggleGroup TimeToggleGroup;
        public TextMeshProUGUI TimeToggleTextTemporary;
        public TextMeshProUGUI TimeToggleTextDay;
        public TextMeshProUGUI TimeToggleTextDay3;
        public TextMeshProUGUI TimeToggleTextWeek;
        public TextMeshProUGUI TimeToggleTextMonth;
        public TextMeshProUGUI TimeToggleTextUndefined;
        public TextMeshProUGUI TimeToggleTextIp;

        [Space(10)]
        public ToggleGroup ReasonToggleGroup;
        public TextMeshProUGUI ReasonToggleTextBadWords;
        public TextMeshProUGUI ReasonToggleTextInsult;
        public TextMeshProUGUI ReasonToggleTextPolitics;
        public TextMeshProUGUI ReasonToggleTextOther;

        [Space(10)]
        public Button BanButton;        
        public TextMeshProUGUI BanButtonText;
    }
}
