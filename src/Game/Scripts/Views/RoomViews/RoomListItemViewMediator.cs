/*
 * Shows one game room as a list entry: its number, chip setting, Canak value and the occupants of
 * four seat slots, and lets the player spectate it. OnRegister subscribes to room variable updates
 * and fills the entry at once. Each later update for the same Room object refills it through
 * UpdateInfo, which hands every seat to its RoomSeatView. OnRemove drops the subscription so a
 * removed entry gets no more updates.
 */
using Assets.Core.AudioService.Signals;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.Utils;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomListItemViewMediator : Mediator
    {
        [Inject]
        public RoomListItemView View { get; set; }

        [Inject]
        public IProfilePictureService ProfilePictureService { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public SmartFoxRoomVariablesUpdateSignal SmartFoxRoomVariablesUpdate { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        public override void OnRegister()
        {
            SmartFoxRoomVariablesUpdate.AddListener(OnSmartFoxRoomVariablesUpdate);

            View.SpectateButton.onClick.AddListener(OnSpectateButtonClicked);

            // The entry is filled right away rather than waiting for the first variable update.
            // View.Room may still be null here, which UpdateInfo tolerates.
            UpdateInfo();
        }

        void OnSpectateButtonClicked()
        {
            // The loading view is requested before JoinGame is sent. Spectating passes -1 where
            // RoomSeatViewMediator passes the clicked seat's Id.
            ViewManagerService.Get<LoadingView>();

            RoomService.JoinGame(View.Room, -1);
            
            PlayAudio.Dispatch(Sounds.Instance.Click);
        }

        void OnSmartFoxRoomVariablesUpdate(Room room, string[] keys, BaseEvent e)
        {
            // Updates for every room reach every entry, so each entry ignores any Room object
            // other than its own.
            if (room != View.Room) return;

            UpdateInfo();
        }

        void UpdateInfo()
        {
            if (View.Room == null) return;

            View.NoText.text = GameRoomHelper.No(View.Room).ToString();
            View.ChipsText.text = GameRoomHelper.Settings(View.Room).Points.ToCasual();
            View.PotText.text = GameRoomHelper.Canak(View.Room).ToCasual();

            // Rooms for more than two users fill the four slots from seats 1 to 4. Otherwise seat
            // 1 goes to the top slot, seat 2 to the bottom one, and the side slots get null.
            if (View.Room.MaxUsers > 2)
            {
                SetSeat(0, GameRoomHelper.Seat(View.Room, 1));
                SetSeat(1, GameRoomHelper.Seat(View.Room, 2));
                SetSeat(2, GameRoomHelper.Seat(View.Room, 3));
                SetSeat(3, GameRoomHelper.Seat(View.Room, 4));
            }
            else
            {
                SetSeat(0, GameRoomHelper.Seat(View.Room, 1));
                SetSeat(1, null);
                SetSeat(2, GameRoomHelper.Seat(View.Room, 2));
                SetSeat(3, null);
            }
        }

        void SetSeat(int index, GameRoomSeatHelper seat = null)
        {
            RoomSeatView seatView = null;
            switch (index)
            {
                case 0: seatView = View.SeatTop; break;
                case 1: seatView = View.SeatRight; break;
                case 2: seatView = View.SeatBottom; break;
                case 3: seatView = View.SeatLeft; break;
            }
            seatView.SetSeat(seat);
            // A null seat hides the slot. RoomSeatViewMediator ignores null seats, so the hidden
            // slot keeps whatever it showed before.
            if (seat == null)
            {
                seatView.gameObject.SetActive(false);
            }
        }

        public override void OnRemove()
        {
            SmartFoxRoomVariablesUpdate.RemoveListener(OnSmartFoxRoomVariablesUpdate);
        }
    }
}
