/*
 * After a room join, carries out a pending join-and-play request. If the room service holds
 * JoinAndPlayInfo naming a room the client has joined, it either plays now or creates a game with
 * the stored settings, then fails the command.
 */
namespace Assets.Game.Scripts.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;
    using Sfs2X.Requests.Game;

    class SmartFoxJoinAndPlayCommand : Command
	{
		#region Properties

		[Inject]
		public Room Room { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }

		#endregion

		#region Exposed Functions

		public override void Execute()
        {
            // Returns early for the lobby, for game rooms, and when no target room name is stored.
            if (Room.Name == "lobby" || Room.IsGame || RoomService.JoinAndPlayInfo == null || string.IsNullOrEmpty(RoomService.JoinAndPlayInfo.RoomName))
            { return; }
            Room targetRoom = SmartFoxService.Client.GetRoomByName(RoomService.JoinAndPlayInfo.RoomName);
            if (targetRoom != null && RoomService.IsJoined(targetRoom))
            {
                if (RoomService.JoinAndPlayInfo.PlayNow)
                {
                    RoomService.PlayNow(targetRoom);
                }
                else
                {
                    RoomService.CreateGame(targetRoom, RoomService.JoinAndPlayInfo.Settings);
                }
                // Fail marks the command as failed. In a StrangeIoC sequence, this stops the
                // commands bound after this one once the game request has been sent.
                Fail();
            }
        }

		#endregion
	}
}
