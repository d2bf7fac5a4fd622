/*
 * Shows pending game invitations one after another, each with the inviter, the table number, the
 * room's settings and a shrinking answer timer. RunQueue takes the next invitation from the view's
 * queue and fades it in, and only then starts the timer. Accepting, declining or the timer running
 * out each answer the server, then either close the view or fade out and call RunQueue again.
 * _current is the invitation on screen and is null while none can be answered; _timer is the
 * running timer tween.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Signals.API;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using DG.Tweening;
using Sfs2X.Entities;
using Sfs2X.Entities.Invitation;
using UnityEngine;

namespace Assets.Game.Scripts.Views
{
    class InviteRequestViewMediator : Mediator
    {
        [Inject] public InviteRequestView View { get; set; }
        [Inject] public ILocalizationService LocalizationService { get; set; }
        [Inject] public IViewManagerService ViewManagerService { get; set; }
        [Inject] public ISmartFoxService SmartFoxService { get; set; }
        [Inject] public IRoomService RoomService { get; set; }
        [Inject] public PutInviteRequestDetailsSignal PutInviteRequestDetails { get; set; }
        [Inject] public PlayAudioSignal PlayAudio { get; set; }
        Invitation _current;
        Tweener _timer;

        public override void OnRegister()
        {
            this.View.AcceptButton.onClick.AddListener(OnAcceptButtonClicked);
            this.View.DeclineButton.onClick.AddListener(OnDeclineButtonClicked);
            
            this.View.AcceptButtonText.text = LocalizationService._("Kabul");
            this.View.DeclineButtonText.text = LocalizationService._("Ret");
 
            RunQueue();
        }

        /// <summary>
        /// An empty queue closes the view; an invitation whose inviter is not known to the client
        /// by name, or whose roomName matches no room, is dropped and the next one is tried at
        /// once.
        /// </summary>
        void RunQueue()
        {
            if (View.Queue.Count == 0)
            {
                ViewManagerService.Destroy(View);
                return;
            }

            // Starts fully transparent so the fade-in below begins from zero.
            View.GetComponent<CanvasGroup>().alpha = 0;
            _current = View.Queue[0];
            View.Queue.RemoveAt(0);

            var inviter = _current.Inviter == null ? null : SmartFoxService.Client.UserManager.GetUserByName(_current.Inviter.Name);
            var room = SmartFoxService.Client.GetRoomByName(_current.Params.GetUtfString("roomName"));

            if (room == null || inviter == null)
            {
                RunQueue();
                return;
            }

            View.UsernameText.text = UserHelper.ScreenName(inviter);
            View.InfoText.text = LocalizationService._("Sizi {0} nolu masaya davet ediyor...", GameRoomHelper.No(room));

            // Clears the previous invitation's settings children, walking backwards, before the
            // signal fills the container for this room.
            for (var i = View.SettingsContainer.childCount - 1; i >= 0; i--)
            {
                if (View.SettingsContainer.GetChild(i) != null && View.SettingsContainer.GetChild(i).gameObject != null)
                    Object.Destroy(View.SettingsContainer.GetChild(i).gameObject);
            }
            PutInviteRequestDetails.Dispatch(View.SettingsContainer, room);
            
            // The timer starts only after the 0.3 second fade-in, so the whole SecondsForAnswer is
            // shown on screen.
            View.GetComponent<CanvasGroup>().DOFade(1, 0.3f).OnComplete(()=> InitTimer(_current.SecondsForAnswer));
        }

        void InitTimer(int seconds)
        {
            if (_timer != null) _timer.Kill();
            // Tweens value from 1 to 0 over the given seconds; the mask width is value times 386,
            // so halfway it is 193, and the bar color moves from green at 1 to red at 0.
            _timer = DOVirtual.Float(1, 0, seconds, delegate(float value)
            {
                var sd = View.TimerBarMask.sizeDelta;
                sd.x = (value * 386);
                View.TimerBarMask.sizeDelta = sd;
                View.TimerBar.color = Color.Lerp(Color.red, Color.green, value);
            }).OnComplete(delegate
            {
                // When time runs out the invitation is refused with false as the last argument,
                // unlike a button refusal, and the inviter is removed from the invite-blocked list
                // before the next invitation is shown.
                RoomService.InviteReply(_current, InvitationReply.REFUSE, false);
                RoomService.RemoveFromInviteBlocked(_current.Inviter);
                _current = null;
                View.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(RunQueue);
               
            });
        }

        void OnAcceptButtonClicked()
        {
            // An invitation already answered (the view is fading out) takes no second answer.
            if (_current == null) return;
            RoomService.InviteReply(_current, InvitationReply.ACCEPT, true);
            // Accepting drops every other queued invitation unanswered and closes the view.
            View.Queue.Clear();
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        void OnDeclineButtonClicked()
        {
            if (_current == null) return;
            // The answer timer stops, so it cannot answer the next invitation too.
            if (_timer != null) _timer.Kill();
            RoomService.InviteReply(_current, InvitationReply.REFUSE, true);
            _current = null;
            View.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(RunQueue);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1);
        }

        public override void OnRemove()
        {
            if (_timer != null) _timer.Kill();
        }
    }
}
