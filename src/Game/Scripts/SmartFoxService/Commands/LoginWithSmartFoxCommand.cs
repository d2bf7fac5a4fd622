/*
 * Starts the SmartFox service login when the injected status flag is true; with false the command
 * does nothing and the LoginInfoVO is never consulted.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.LoginService.Services.VOs;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;

    internal class LoginWithSmartFoxCommand : Command
    {
        [Inject]
        public bool Status { get; set; }

        [Inject]
        public LoginInfoVO VO { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        public override void Execute()
        {
            // A false status returns before Login, so no login request goes out on that dispatch.
            if (!this.Status)
            {
                return;
            }

            this.SmartFoxService.Login();
        }
    }
}
