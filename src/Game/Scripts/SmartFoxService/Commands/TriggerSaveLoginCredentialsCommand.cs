/*
 * Dispatches SaveLoginCredentialsSignal with no arguments whenever its bound signal fires; the
 * injected User, ISFSObject and BaseEvent play no part, so what gets saved is decided by whatever
 * handles that signal.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Game.Scripts.LoginService.Signals;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities;
    using Sfs2X.Entities.Data;

    internal class TriggerSaveLoginCredentialsCommand : Command
    {
        /// <summary>
        /// Injected by StrangeIoC from the triggering signal's arguments, matched by type.
        /// </summary>
        [Inject]
        public User User { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public SaveLoginCredentialsSignal SaveLoginCredentials { get; set; }

        public override void Execute()
        {
            this.SaveLoginCredentials.Dispatch();
        }
    }
}
