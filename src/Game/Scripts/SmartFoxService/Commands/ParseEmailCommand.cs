/*
 * Stores the "email" string from a "$S" extension response on the SmartFox service; responses with
 * any other command code pass through without a change.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;

    internal class ParseEmailCommand : Command
    {
        [Inject]
        public string Command { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        public override void Execute()
        {
            if (this.Command != "$S")
            {
                return;
            }

            // Each matching response replaces the previous Email value on the service.
            this.SmartFoxService.Email = this.Data.GetUtfString("email");

            // Marks the command failed once the code has matched, which in a StrangeIoC sequence
            // stops the commands bound after it.
            this.Fail();
        }
    }
}
