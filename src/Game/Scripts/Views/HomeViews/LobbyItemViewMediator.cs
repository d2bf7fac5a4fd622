/*
 * Mediates one lobby card: it writes the room's bet range, minimum entry and localized player
 * count into the card, and refreshes them on every rooms update. Clicking the card either
 * dispatches PlayNow for the room named serisalon, or shows LoadingView, starts a 15-second timer
 * and subscribes to the room. A room join or a subscribe failure stops the timer. If the timer
 * runs out, it closes the loading view and shows an alert.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Entities;
using Sfs2X.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Game.Scripts.Views.HomeViews
{
    internal class LobbyItemViewMediator : Mediator
    {
        [Inject]
        public LobbyItemView View { get; set; }

        [Inject]
        public SmartFoxRoomsUpdatedSignal SmartFoxRoomsUpdated { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public SmartFoxRoomJoinSignal SmartFoxRoomJoin { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public RequestCreateGameSignal RequestCreateGame { get; set; }

        /// <summary>
        /// The pending join timer, kept so the join, failure and removal handlers can stop it; it
        /// is set back to null only when it runs to the end.
        /// </summary>
        private IEnumerator _routine;

        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }

        [Inject]
        public RoomSubscribeFailedSignal RoomSubscribeFailed { get; set; }

        [Inject]
        public PlayNowSignal PlayNow { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            SmartFoxRoomJoin.AddListener(OnSmartFoxRoomJoin);
            SmartFoxRoomsUpdated.AddListener(OnSmartFoxRoomsUpdated);
            // Called once directly so the card shows its data at once, without waiting for the
            // next rooms update; the default argument allows the call with no arguments.
            OnSmartFoxRoomsUpdated();

            RoomSubscribeFailed.AddListener(OnRoomSubscribeFailed);
            
            View.GetComponent<Button>().onClick.AddListener(OnClicked);
            View.CreateGameButton.onClick.AddListener(OnCreateGameButtonClicked);

            // Labels are looked up through the localization service, using these literal texts as
            // keys.
            View.BetLabelText.text = LocalizationService._("BAHİS MİKTARI");
            View.CreateGameButtonText.text = LocalizationService._("Masa Aç");
        }

        private void OnRoomSubscribeFailed()
        {
            // Stops the join timer, if one is pending, so it never closes the loading view or
            // shows its alert.
            if (_routine != null)
            {
                RoutineRunnerService.StopCoroutine(_routine);
            }
        }

        private void OnClicked()
        {
            // The name check ignores case; this one room goes through PlayNow instead of the
            // subscribe-and-wait path.
            if (View.VO.Name.ToLower() == "serisalon")
            {
                PlayNow.Dispatch(View.VO.Name);
            }
            else
            {
                // The timer is stored and started before SubscribeRoom is called, so even a join
                // signalled during that call stops it.
                ViewManagerService.Get<LoadingView>();
                _routine = Timer();
                RoutineRunnerService.StartCoroutine(_routine);
                RoomService.SubscribeRoom(View.VO.Name);
            }

            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private IEnumerator Timer()
        {
            // Continues only if nothing stopped it within 15 seconds of the click.
            yield return new WaitForSeconds(15f);
            _routine = null;

            ViewManagerService.Destroy<LoadingView>();
            ShowAlert.Dispatch(new AlertVO
            {
                Text = LocalizationService._("Bu salon doludur. Lütfen başka bir salona giriş yapınız. İyi eğlenceler."),
                Buttons = new[] { new AlertButtonVO { Color = AlertButtonVO.AlertButtonColor.Red, Text = LocalizationService._("KAPAT") } }
            });
        }

        /// <summary>
        /// Any join reported by the signal stops this card's timer; the joined room is not compared
        /// with this card's room.
        /// </summary>
        private void OnSmartFoxRoomJoin(Room room, BaseEvent baseEvent)
        {
            if (_routine != null)
            {
                RoutineRunnerService.StopCoroutine(_routine);
            }
        }

        private void OnSmartFoxRoomsUpdated(RoomVO[] lobbies = null)
        {
            if (View.VO == null) return;

            View.BetRangeText.text = View.VO.BetRange;
            View.MinEntryText.text = View.VO.MinEntry.ToString();
            // UserCount selects the singular or plural form and also fills {0}; for example, 3
            // users gives the form for 3 with 3 inserted.
            View.UserCountText.text = LocalizationService._n("{0} Oyuncu", "{0} Oyuncu", View.VO.UserCount, View.VO.UserCount);
        }

        private void OnCreateGameButtonClicked()
        {
            // Dispatches the room name only; unlike OnClicked, this starts no loading view and no
            // timer.
            RequestCreateGame.Dispatch(View.VO.Name);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        public override void OnRemove()
        {
            SmartFoxRoomJoin.RemoveListener(OnSmartFoxRoomJoin);
            SmartFoxRoomsUpdated.RemoveListener(OnSmartFoxRoomsUpdated);
            RoomSubscribeFailed.RemoveListener(OnRoomSubscribeFailed);
            // A pending join timer dies with the card, so it cannot close a later loading view
            // or show the room-full alert.
            if (_routine != null)
            {
                RoutineRunnerService.StopCoroutine(_routine);
            }
        }
    }
}
