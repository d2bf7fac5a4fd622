/*
 * Holds references to the widgets of one entry in the lobby's room list. The lobby mediator
 * creates these entries and assigns Room.
 */
using Sfs2X.Entities.Data;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Sfs2X.Entities;
using UnityEngine.UI;
using UnityEngine;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;

namespace Assets.Game.Scripts.Views.RoomViews
{
    internal class RoomListItemView : View
    {
        /// <summary>
        /// Set by code after the item is created, so it is hidden in the Inspector.
        /// </summary>
        [HideInInspector]  public Room Room;
     
        public TextMeshProUGUI NoText;
        public TextMeshProUGUI CooperativeText;
        public TextMeshProUGUI ChipsText;
        public TextMeshProUGUI PotText;
        public Button SpectateButton;

        [Header("Seats")]
        public RoomSeatView SeatTop;
        public RoomSeatView SeatRight;
        public RoomSeatView SeatBottom;
        public RoomSeatView SeatLeft;
    }
}
