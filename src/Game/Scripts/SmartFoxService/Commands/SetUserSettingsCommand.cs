/*
 * On a "$SUS" extension response, hands the raw payload to SmartFoxService.Settings.Data; other
 * command codes return early so later commands in the sequence can claim them.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;
    using StrangeIoC.scripts.strange.extensions.command.impl;
    using StrangeIoC.scripts.strange.extensions.injector;

    internal class SetUserSettingsCommand : Command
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
            if (this.Command != "$SUS")
            {
                return;
            }

            // The whole ISFSObject is assigned as-is; this command reads none of its keys.
            this.SmartFoxService.Settings.Data = this.Data;

            // Reached only after a matching code, so it ends the sequence once settings are
            // applied.
            this.Fail();
        }
    }
}
