/*
 * Holds one player seat's Inspector references and four state properties: Action, User, Active and
 * IsBot. Each property stores a new value and dispatches OnChangedSignal only when the value
 * actually differs, so a single listener can refresh the seat after any change. Assigning the
 * current value raises nothing. Slot and Position are plain fields that raise no signal. The
 * containers for the empty, invite, play, chat bubble and timer states are only referenced here.
 */
using Assets.Game.Scripts.IngameService.Models.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.IngameViews
{

    internal class IngamePlayerView : View
    {

        /// <summary>
        /// The seat starts at None, and a new value dispatches OnChangedSignal only when it differs
        /// from the current one.
        /// </summary>
        public enum ButtonAction
        {
            None,
            Invite,
            Play
        }

        private ButtonAction _action = ButtonAction.None;

        [HideInInspector]
        public int Slot;

        [Header("User Info")]
        public GameObject UserInfoContainer;

        public IngamePlayerPosition Position = IngamePlayerPosition.Top;

        public Sprite BackgroundDefault;
        public Sprite BackgroundDefault2;
        public Sprite BackgroundActive;

        private bool _active;

        public TextMeshProUGUI UsernameText;

        public TextMeshProUGUI ChipsText;

        public GameObject ProfilePictureContainer;
        public RawImage ProfilePicture;
        public Texture2D DefaultPicture;
        public Texture2D DefaultPictureFemale;

        private Sfs2X.Entities.User _user = null;

        private bool _isBot = false;

        [Header("Empty")]
        public GameObject EmptyContainer;
        public TextMeshProUGUI WaitingText;

        [Header("Invite")]
        public GameObject InviteContainer;
        public TextMeshProUGUI InviteText;

        [Header("Play")]
        public GameObject PlayContainer;

        public TextMeshProUGUI PlayText;

        [Header("Chat Bubble")]
        public GameObject ChatBubbleContainer;
        public TextMeshProUGUI ChatBubbleText;

        [Header("Timer")]
        public GameObject TimerContainer;
        public Image Timer;

        /// <summary>
        /// Carries no argument, so a listener cannot tell which property changed and has to re-read
        /// all of them.
        /// </summary>
        public readonly Signal OnChangedSignal = new Signal();

        public ButtonAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                if (value == _action)
                    return;
                
                _action = value;
                OnChangedSignal.Dispatch();
            }
        }

        public Sfs2X.Entities.User User
        {
            get
            {
                return _user;
            }
            set
            {
                // Compared with ==, so assigning the same instance, or null when it is already
                // null, raises nothing.
                if (_user == value)
                    return;

                _user = value;
                OnChangedSignal.Dispatch();
            }
        }

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                if (_active == value)
                    return;

                _active = value;
                OnChangedSignal.Dispatch();
            }
        }

        public bool IsBot
        {
            get
            {
                return _isBot;
            }

            set
            {
                if (_isBot == value)
                    return;

                _isBot = value;
                OnChangedSignal.Dispatch();
            }
        }

    }

}
