/*
 * On a room group subscription, asks the room service to join the room named by the group id. The
 * injected Rooms array travels with the signal, but only the group id is passed on.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.Signals;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.Views;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Sfs2X.Entities;
    using Assets.Core.ViewManagerService.Services.Interfaces;

    class SmartFoxRoomGroupSubscribeCommand : Command
    {
        #region Properties

        [Inject]
        public string GroupId { get; set; }
        [Inject]
        public Room[] Rooms { get; set; }
        [Inject]
        public IViewManagerService ViewManagerService { get; set; }
        [Inject]
        public IRoomService RoomService { get; set; }

        #endregion

        #region Exposed Functions

        public override void Execute()
        {
            // JoinRoom receives the group id string unchanged.
            RoomService.JoinRoom(GroupId);
        }

        #endregion
    }
}
