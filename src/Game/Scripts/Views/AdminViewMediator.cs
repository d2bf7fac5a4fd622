/*
 * Drives the admin panel's tabs. OnRegister hooks up the back button and six tab buttons, shows
 * the Privilege and Marquee buttons only when PrivilegeCapabilities.IsRoot accepts the current
 * SmartFox user, then opens the Ban tab without a click sound. Each tab change resets all six
 * panels and button sprites before activating the chosen pair, so only one tab is visible at a
 * time. Back plays a click and hands the view to the view manager for destruction.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views
{
    internal class AdminViewMediator : Mediator
    {
        /// <summary>
        /// Selects which panel and button OnTabButtonClicked activates; each value has one case in
        /// that method's switch.
        /// </summary>
        private enum TabType
        {
            Ban,
            IPBan,
            User,
            Privilege,
            Room,
            Marquee
        }

        [Inject] public AdminView View { get; set; }

        [Inject] public IViewManagerService ViewManagerService { get; set; }

        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            View.BackButton.onClick.AddListener(OnBackButtonClicked);

            // Listeners are added for all six tabs, including the two hidden below for non-root
            // users.
            View.TabButtonBan.onClick.AddListener(() => OnTabButtonClicked(TabType.Ban));
            View.TabButtonIPBan.onClick.AddListener(() => OnTabButtonClicked(TabType.IPBan));
            View.TabButtonUser.onClick.AddListener(() => OnTabButtonClicked(TabType.User));
            View.TabButtonPrivilege.onClick.AddListener(() => OnTabButtonClicked(TabType.Privilege));
            View.TabButtonRoom.onClick.AddListener(() => OnTabButtonClicked(TabType.Room));
            View.TabButtonMarquee.onClick.AddListener(() => OnTabButtonClicked(TabType.Marquee));

            // Checked once at registration, so a later change in the user's privileges does not
            // show or hide these buttons until a new mediator registers.
            View.TabButtonPrivilege.gameObject.SetActive(PrivilegeCapabilities.IsRoot(SmartFoxService.Me));
            View.TabButtonMarquee.gameObject.SetActive(PrivilegeCapabilities.IsRoot(SmartFoxService.Me));
            
            // The false argument skips the click sound, so opening the panel is silent while
            // clicking a tab is not.
            OnTabButtonClicked(TabType.Ban, false);
        }

        private void OnTabButtonClicked(TabType type, bool playClick = true)
        {
            if (playClick)
            {
                // Needs a Sounds component to have run Awake, because Sounds.Instance is null
                // until then.
                PlayAudio.Dispatch(Sounds.Instance.Click, 1);
            }
            // Everything is reset first so that each case only has to switch on its own pair; a
            // value with no case would leave every tab hidden.
            View.TabBan.SetActive(false);
            View.TabIPBan.SetActive(false);
            View.TabUser.SetActive(false);
            View.TabPrivilege.SetActive(false);
            View.TabRoom.SetActive(false);
            View.TabMarquee.SetActive(false);
            
            View.TabButtonBan.GetComponent<Image>().sprite = View.TabButtonDeactive;
            View.TabButtonIPBan.GetComponent<Image>().sprite = View.TabButtonDeactive;
            View.TabButtonUser.GetComponent<Image>().sprite = View.TabButtonDeactive;
            View.TabButtonPrivilege.GetComponent<Image>().sprite = View.TabButtonDeactive;
            View.TabButtonRoom.GetComponent<Image>().sprite = View.TabButtonDeactive;
            View.TabButtonMarquee.GetComponent<Image>().sprite = View.TabButtonDeactive;

            switch (type)
            {
                case TabType.Ban:
                    View.TabBan.SetActive(true);
                    View.TabButtonBan.GetComponent<Image>().sprite = View.TabButtonActive;
                    break;
                case TabType.IPBan:
                    View.TabIPBan.SetActive(true);
                    View.TabButtonIPBan.GetComponent<Image>().sprite = View.TabButtonActive;
                    break;
                case TabType.User:
                    View.TabUser.SetActive(true);
                    View.TabButtonUser.GetComponent<Image>().sprite = View.TabButtonActive;
                    break;
                case TabType.Privilege:
                    View.TabPrivilege.SetActive(true);
                    View.TabButtonPrivilege.GetComponent<Image>().sprite = View.TabButtonActive;

                    break;
                case TabType.Room:
                    View.TabRoom.SetActive(true);
                    View.TabButtonRoom.GetComponent<Image>().sprite = View.TabButtonActive;

                    break;
                case TabType.Marquee:
                    View.TabMarquee.SetActive(true);
                    View.TabButtonMarquee.GetComponent<Image>().sprite = View.TabButtonActive;
                    break;
            }
        }

        private void OnBackButtonClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
            ViewManagerService.Destroy(View);
        }
    }
}
