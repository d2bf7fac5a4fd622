/*
 * Handles a server extension response with command code "$FR": it reads the sender name from the
 * payload, looks that user up in the client's user manager and, if the user is known locally,
 * dispatches FriendRequestSignal with that user.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.SmartFoxService.Signals;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;

    internal class FriendRequestReceivedCommand : Command
    {
        [Inject]
        public string Command { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public FriendRequestSignal FriendRequest { get; set; }

        public override void Execute()
        {
            // Other command codes return without calling Fail, so later commands in the same
            // StrangeIoC sequence still get to inspect the response.
            if (this.Command != "$FR")
            {
                return;
            }

            string senderId = this.Data.GetUtfString("senderId");
            Sfs2X.Entities.User senderUser = this.SmartFoxService.Client.UserManager.GetUserByName(senderId);

            if (senderUser != null)
            {
                this.FriendRequest.Dispatch(senderUser);
            }

            // Fail is reached whether or not the sender was found, which in a sequence binding
            // stops the commands after this one.
            this.Fail();
        }
    }
}
