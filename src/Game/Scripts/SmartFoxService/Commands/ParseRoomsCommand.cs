/*
 * Builds RoomVO records from a "$GL" extension response and hands the array to
 * IRoomService.SetRooms. Each payload key is a room name whose nested SFSObject supplies the
 * index, minimum entry, title, bet range and user count; other command codes return untouched.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using System.Collections.Generic;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.SmartFoxService.Services.VOs;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;

    internal class ParseRoomsCommand : Command
    {
        [Inject]
        public string Command { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public IRoomService RoomService { get; set; }

        public override void Execute()
        {
            if (this.Command != "$GL")
            {
                return;
            }

            List<RoomVO> rooms = new List<RoomVO>();

            string[] keys = this.Data.GetKeys();

            for (int i = 0; i < keys.Length; i++)
            {
                var roomData = this.Data.GetSFSObject(keys[i]);

                // Name comes from the key itself, not a field: a key "r1" whose object has indexNo
                // 3 and userCount 5 yields a RoomVO named r1 with Index 3 and UserCount 5.
                var room = new RoomVO
                {
                    Name = keys[i],
                    Index = roomData.GetInt("indexNo"),
                    MinEntry = roomData.GetInt("min_entery"),
                    Title = roomData.GetUtfString("title"),
                    BetRange = roomData.GetUtfString("bet_range"),
                    UserCount = roomData.GetInt("userCount")
                };

                rooms.Add(room);
            }

            // Rooms arrive in GetKeys order; an empty payload passes a zero-length array.
            this.RoomService.SetRooms(rooms.ToArray());

            // Fail runs after SetRooms, so the rooms are stored before later sequence commands are
            // halted.
            this.Fail();
        }
    }
}
