/*
 * Holds one seat slot's widgets and its current seat data. SetSeat stores the seat before
 * dispatching OnSeatUpdated, so listeners such as RoomSeatViewMediator read the new value from
 * Seat; a null seat is dispatched too.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.RoomViews
{
    class RoomSeatView : View
    {
        public TextMeshProUGUI SitText;
        public RawImage ProfilePicture;
        public TextMeshProUGUI NameText;
        public Texture2D DefaultProfilePicture;
        public Texture2D DefaultProfilePictureFemale;

        public Signal OnSeatUpdated = new Signal();
        public GameRoomSeatHelper Seat { get; private set; }

        public void SetSeat(GameRoomSeatHelper seat)
        {
            Seat = seat;
            OnSeatUpdated.Dispatch();
        }
    }
}
