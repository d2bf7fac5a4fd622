/*
 * Holds the admin panel's Inspector references: a back button, six tab buttons with their active
 * and inactive sprites, and the six tab content objects that AdminViewMediator switches between.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class AdminView : Assets.StrangeIoC.scripts.strange.extensions.mediation.impl.View
    {
        public Button BackButton;

        [Header("Tab Button Backgrounds")] 
        public Sprite TabButtonActive;
        /// <summary>
        /// Each tab button shows either TabButtonActive or this sprite, depending on whether its
        /// tab is selected.
        /// </summary>
        public Sprite TabButtonDeactive;
        [Header("Tab Buttons")] 
        public Button TabButtonBan;
        public Button TabButtonIPBan;
        public Button TabButtonUser;
        public Button TabButtonPrivilege;
        public Button TabButtonRoom;

        public Button TabButtonMarquee;
        [Header("Tabs")] 
        public GameObject TabBan;
        public GameObject TabIPBan;
        public GameObject TabUser;
        public GameObject TabPrivilege;
        public GameObject TabRoom;
        public GameObject TabMarquee;
    }
}
