/*
 * Calls FortuneWheelService.Ask with true each time the bound signal fires; the injected user,
 * payload and event have no effect on that call.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;

    internal class RequestFortuneWheelCommand : Command
    {
        /// <summary>
        /// Supplied by StrangeIoC from the dispatching signal's values by type.
        /// </summary>
        [Inject]
        public User User { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public IFortuneWheelService FortuneWheelService { get; set; }

        public override void Execute()
        {
            this.FortuneWheelService.Ask(true);
        }
    }
}
