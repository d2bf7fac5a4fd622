/*
 * Asks the SmartFox service to request the player's email; Execute calls RequestEmail alone, so
 * the outcome is the same whichever user, payload or event triggered the command.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;

    internal class RequestEmailCommand : Command
    {
        /// <summary>
        /// Filled by StrangeIoC from the triggering signal's values, matched by type.
        /// </summary>
        [Inject]
        public User User { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        public override void Execute()
        {
            this.SmartFoxService.RequestEmail();
        }
    }
}
