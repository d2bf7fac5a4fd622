/*
 * Holds the invite request popup's references: inviter name, info text, a settings container, the
 * timer bar with its mask, and the two answer buttons. Queue, hidden in the Inspector, lists
 * invitations waiting to be shown.
 */
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities.Invitation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    class InviteRequestView : View
    {
        public TextMeshProUGUI UsernameText;
        public TextMeshProUGUI InfoText;
        public RectTransform SettingsContainer;
        public RectTransform TimerBarMask;
        public Image TimerBar;
        public Button DeclineButton;
        public Button AcceptButton;
        [HideInInspector] public List<Invitation> Queue = new List<Invitation>();
        [Header("Localization")]
        public TextMeshProUGUI DeclineButtonText;
        public TextMeshProUGUI AcceptButtonText;
    }
}
