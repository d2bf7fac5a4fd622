/*
 * Holds the references for one row of the chat panel's user list. The chat panel mediator sets its
 * name text and its action button.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.IngameViews
{

    internal class IngameChatUserItemView : View
    {

        public Button ActionButton;

        public TextMeshProUGUI UsernameText;

        public TextMeshProUGUI ScoreText;

        public GameObject VIPIconMale;
        public GameObject VIPIconFemale;

    }

}
