/*
 * Drives one seat of the game table: it shows a user, a bot or an empty-seat prompt, shows that
 * user's public chat in a bubble, and reacts to clicks. OnRegister wires the button and signals,
 * then calls OnChanged, which runs again each time the view raises its change signal. Chat
 * messages are cut into pieces in _chatQueue and shown one at a time by a chain of RunChatQueue
 * coroutines, which _queueRunning keeps to a single chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Utils;
using Assets.Game.Scripts.Views.InviteViews;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.IngameViews
{
    class IngamePlayerViewMediator : Mediator
    {
        [Inject] public IngamePlayerView View { get; set; }
        [Inject] public IProfilePictureService ProfilePictureService { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public SmartFoxPublicMessageSignal SmartFoxPublicMessage { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }
        /// <summary>
        /// Load of the shown user's picture, kept so OnChanged and OnRemove can detach its listener
        /// and a late texture for an earlier user does not land on this seat.
        /// </summary>
        IPromise<Texture2D> _profilePicturePromise;
        List<string> _chatQueue = new List<string>();
        /// <summary>
        /// Set inside RunChatQueue, which runs synchronously up to its first yield, so a message
        /// arriving while a chain is alive only appends to the queue.
        /// </summary>
        bool _queueRunning;

        public override void OnRegister()
        {
            this.View.GetComponent<Button>().onClick.AddListener(OnClicked);
            this.View.ChatBubbleContainer.SetActive(false);
            
            this.View.InviteText.text = LocalizationService._("Davet Et");
            this.View.PlayText.text = LocalizationService._("Otur");
            this.View.WaitingText.text = LocalizationService._("Bekleniyor");
            
            // Listeners
            SmartFoxPublicMessage.AddListener(OnSmartFoxPublicMessage);
            View.OnChangedSignal.AddListener(OnChanged);

            // Runs once so the seat reflects the view's current state before any change signal
            // fires.
            OnChanged();
        }


        void OnSmartFoxPublicMessage(Room room, User user, string message, BaseEvent e)
        {
            if (user != View.User || room != RoomService.CurrentGame) return;

            // Cuts the message into pieces of at most 25 characters: for a 60-character message j
            // is 0, 25 and 50, and the last pass shrinks len to 10, giving 25, 25 and 10. An empty
            // message adds nothing, and a newly started chain then just hides the bubble.
            int len = 25;
            for (int j = 0; j < message.Length; j += len)
            {
                if (j + len > message.Length)
                {
                    len = message.Length - j;
                }

                _chatQueue.Add(message.Substring(j, len));
            }

            if (!_queueRunning) StartCoroutine(RunChatQueue());

        }

        /// <summary>
        /// Shows the head of the queue for five seconds, then starts itself again for the next
        /// piece; once the queue is empty it clears the flag and hides the bubble, ending the
        /// chain.
        /// </summary>
        IEnumerator RunChatQueue()
        {
            if (_chatQueue.Count == 0)
            {
                _queueRunning = false;
                View.ChatBubbleContainer.SetActive(false);
                yield break;
            }

            _queueRunning = true;
            
            // Get message
            var message = _chatQueue[0];
            _chatQueue.RemoveAt(0);

            // Show
            View.ChatBubbleText.text = message;
            View.ChatBubbleContainer.SetActive(true);

            // Wait
            yield return new WaitForSeconds(5);

            // Run
            StartCoroutine(RunChatQueue());
        }

        void OnClicked()
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
            if (View.User != null)
            {
                // A name containing "_R" counts as a bot; bots and users with Id 0 open no
                // profile, though the click sound still plays.
                var isBot = View.User.Name.IndexOf("_R", StringComparison.Ordinal) > -1;
                if (!isBot && View.User.Id != 0)
                {
                    var view = ViewManagerService.Create<ProfileView>();
                    view.User = View.User;
                }
            }
            else
            {
                // With no user, Invite opens the invite list, and Play moves this client from
                // spectator into the seat, only for a slot above zero.
                if (View.Action == IngamePlayerView.ButtonAction.Invite)
                {
                    ViewManagerService.Create<InviteView>();
                }
                if (View.Action == IngamePlayerView.ButtonAction.Play && View.Slot > 0)
                {
                    RoomService.SpectatorToPlayer(View.Slot);
                }
            }
        }

        void OnChanged()
        {
            this.View.EmptyContainer.SetActive(false);
            this.View.InviteContainer.SetActive(false);
            this.View.PlayContainer.SetActive(false);
            this.View.UserInfoContainer.SetActive(false);
            // Hiding all four containers first leaves exactly one of them shown by the end; the
            // previous picture listener is detached before any new load starts.
            if (_profilePicturePromise != null) _profilePicturePromise.RemoveAllListeners();
            
            if (View.IsBot || View.User != null)
            { // Has user
                this.View.UsernameText.text = View.IsBot ? LocalizationService._("Bot") : UserHelper.ScreenName(View.User);
                this.View.ChipsText.text = View.IsBot ? "0" : UserHelper.Points(View.User).ToCasual();

                if (View.IsBot)
                {
                    this.View.ProfilePicture.texture = View.DefaultPicture;
                }
                else
                {
                    // A gender of "f" in either case picks the female default, shown until the
                    // loaded texture replaces it; the callback checks that the view still exists
                    // because the load can finish after the seat is gone.
                    this.View.ProfilePicture.texture = UserHelper.Gender(View.User).ToLower() == "f" ? View.DefaultPictureFemale : View.DefaultPicture;
                    _profilePicturePromise = ProfilePictureService.Load(View.User).Then(delegate (Texture2D texture)
                    {
                        if (View != null && View.ProfilePicture != null)
                        {
                            View.ProfilePicture.texture = texture;
                        }
                    });
                }

                // Active seats get BackgroundActive; others alternate by slot parity, so slot 2
                // gets BackgroundDefault2 and slot 3 gets BackgroundDefault.
                View.UserInfoContainer.GetComponent<Image>().sprite = View.Active
                    ? View.BackgroundActive
                    : View.Slot % 2 == 0 ? View.BackgroundDefault2 : View.BackgroundDefault;

                this.View.GetComponent<Button>().interactable = true;
                this.View.UserInfoContainer.SetActive(true);
                // An empty seat with no default picture hid the picture area; a user shows it again.
                this.View.ProfilePictureContainer.SetActive(true);
            }
            else
            { // Empty spot
                switch (View.Action)
                {
                    case IngamePlayerView.ButtonAction.Invite:
                        this.View.GetComponent<Button>().interactable = true;
                        this.View.InviteContainer.SetActive(true);
                        break;
                    case IngamePlayerView.ButtonAction.Play:
                        this.View.GetComponent<Button>().interactable = true;
                        this.View.PlayContainer.SetActive(true);
                        break;
                    default:
                        this.View.GetComponent<Button>().interactable = false;
                        this.View.EmptyContainer.SetActive(true);
                        break;
                }

                this.View.UsernameText.text = string.Empty;
                this.View.ChipsText.text = string.Empty;
                this.View.ProfilePicture.texture = View.DefaultPicture;
                if (View.DefaultPicture == null)
                {
                    View.ProfilePictureContainer.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Detaches the picture listener and the chat signal so neither calls this mediator after
        /// removal.
        /// </summary>
        public override void OnRemove()
        {
            if (_profilePicturePromise != null) _profilePicturePromise.RemoveAllListeners();
            SmartFoxPublicMessage.RemoveListener(OnSmartFoxPublicMessage);
        }
    }
}
