/*
 * Calls RoomService.RequestRooms whenever its signal fires; room data comes back through "$GL"
 * responses, which the rooms parsing command turns into RoomVO records.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;

    internal class RequestRoomsCommand : Command
    {
        /// <summary>
        /// Populated from the triggering signal's arguments, matched by type.
        /// </summary>
        [Inject]
        public User User { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        public override void Execute()
        {
            this.RoomService.RequestRooms();
        }
    }
}
