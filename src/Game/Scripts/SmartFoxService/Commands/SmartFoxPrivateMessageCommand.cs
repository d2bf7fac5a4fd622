/*
 * Routes an incoming private message into the chat service, pairing the sending user with the
 * local user from SmartFoxService.Me together with the text and its extra payload. Nothing is
 * added unless the PrivateChat setting equals 1.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;

    internal class SmartFoxPrivateMessageCommand : Command
    {
        [Inject]
        public User User { get; set; }

        [Inject]
        public string Message { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IChatService ChatService { get; set; }

        public override void Execute()
        {
            // Any PrivateChat value other than 1, such as 0, drops the message; Fail is not called
            // on either path.
            if (this.SmartFoxService.Settings.PrivateChat == 1)
            {
                this.ChatService.AddPrivateChat(this.User, this.SmartFoxService.Me, this.Message, this.Data);
            }
        }
    }
}
