/*
 * Turns a "$FFS" extension response into friend entries: each top-level key of the payload holds
 * one nested SFSObject, each is wrapped in a FriendHelper, and the resulting array is handed to
 * IFriendsService.SetFriends.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using System.Collections.Generic;
    using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;

    internal class ParseFriendsCommand : Command
    {
        [Inject]
        public string Command { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public IFriendsService FriendsService { get; set; }

        public override void Execute()
        {
            if (this.Command != "$FFS")
            {
                return;
            }

            // Key names are dropped; only the nested objects reach the helpers, in the order
            // GetKeys returns them.
            List<FriendHelper> friends = new List<FriendHelper>();

            string[] keys = this.Data.GetKeys();

            for (int i = 0; i < keys.Length; i++)
            {
                var friend = new FriendHelper
                {
                    Data = this.Data.GetSFSObject(keys[i])
                };

                friends.Add(friend);
            }

            // An empty payload still calls SetFriends, with a zero-length array.
            this.FriendsService.SetFriends(friends.ToArray());

            // Fail follows SetFriends, so the list is stored before any later command in the
            // sequence is halted.
            this.Fail();
        }
    }
}
