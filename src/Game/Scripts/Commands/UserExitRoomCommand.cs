/*
 * When the local user leaves a game room while a join-and-play request is pending, unsubscribes
 * from the room named in that request and clears the request. Exits by other users, or from
 * non-game rooms, change nothing.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.Views;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using DG.Tweening;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using UnityEngine;

    class UserExitRoomCommand : Command
    {
        #region Properties
        
        [Inject]
        public Room Room { get; set; }
        [Inject]
        public User User { get; set; }
        [Inject]
        public BaseEvent Event { get; set; }
        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }

        #endregion

        #region Exposed Functions

        public override void Execute()
        {
            if (SmartFoxService.IsItMe(User) && Room.IsGame && RoomService.JoinAndPlayInfo != null)
            {
                RoomService.UnsubscribeRoom(RoomService.JoinAndPlayInfo.RoomName);
                // Clearing JoinAndPlayInfo stops SmartFoxJoinAndPlayCommand from acting on it
                // after a later room join, because that command returns when the info is null.
                RoomService.JoinAndPlayInfo = null;
            }
        }

        #endregion
    }
}
