/*
 * Forwards the trigger to IFriendsService.RequestFriends; the reply is expected back as a "$FFS"
 * response handled by the friends parsing command.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;

    internal class RequestFriendsCommand : Command
    {
        /// <summary>
        /// Injected from the dispatching signal's arguments, matched by type.
        /// </summary>
        [Inject]
        public User User { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public IFriendsService FriendsService { get; set; }

        public override void Execute()
        {
            this.FriendsService.RequestFriends();
        }
    }
}
