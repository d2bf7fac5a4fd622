/*
 * Runs in the SaveLoginCredentialsSignal sequence and, when the current login is a Facebook one,
 * persists "facebook" as the login type; no other credential value is written.
 */
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.LoginService.Commands
{
    internal class SaveFacebookLoginCredentialsCommand : Command
    {
        [Inject]
        public ILoginService LoginService { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }

        public override void Execute()
        {
            if (LoginService.Info == null || LoginService.Info.Type != Services.Enums.LoginType.FACEBOOK)
            {
                // Other login types are left to the next command in the sequence.
                return;
            }

            PersistenceService.SetString("loginType", "facebook");
            PersistenceService.Save();

            // Fail ends the sequence, so the later save commands do not run once the matching one
            // has saved.
            Fail();
        }
    }
}
