/*
 * For a guest login, replaces the login info's id and username with the player's screen name from
 * the SmartFox user, then persists the login type and that id. The info object is edited in place
 * on the shared login service, so later readers of LoginService.Info see the screen name.
 */
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.LoginService.Commands
{
    internal class SaveGuestLoginCredentialsCommand : Command
    {
        [Inject]
        public ILoginService LoginService { get; set; }

        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        public override void Execute()
        {
            if (LoginService.Info == null || LoginService.Info.Type != Services.Enums.LoginType.GUEST)
            {
                return;
            }

            var screenName = UserHelper.ScreenName(SmartFoxService.Me);
            // With no screen name, the fallback is "Misafir_" followed by the SmartFox user name.
            if (string.IsNullOrEmpty(screenName))
            {
                screenName = "Misafir_" + SmartFoxService.Me.Name;
            }

            LoginService.Info.Id = screenName;
            LoginService.Info.Username = screenName;

            PersistenceService.SetString("loginType", "guest");
            // The key suffix follows the custom-config flag, as in the other save commands.
            PersistenceService.SetString("login_guest" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty), LoginService.Info.Id);
            PersistenceService.Save();

            // Fail ends the save sequence.
            Fail();
        }
    }
}
