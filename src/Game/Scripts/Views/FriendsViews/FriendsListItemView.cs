/*
 * Holds the data and UI references for one friends list row; the friends list sets Item, Invitable
 * and UseBackground1 on each new instance, and the mediator reads them to choose the background,
 * the visible button and how the picture is loaded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;

namespace Assets.Game.Scripts.Views.FriendsViews
{
    internal class FriendsListItemView : View
    {
        public bool Invitable;
        [HideInInspector]
        public IBasicProfileInfo Item;
        public RawImage ProfilePicture;
        public TextMeshProUGUI NameText;
        public Button InviteButton;
        public Button SendButton;

        [Header("Backgrounds")]
        public Sprite Background1;
        public Sprite Background2;

        [Header("Localization")]
        public TextMeshProUGUI SendButtonText;
        public TextMeshProUGUI InviteButtonText;

        [HideInInspector]
        public bool UseBackground1 = true;
    }
}
