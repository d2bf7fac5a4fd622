/*
 * Registers the login module's signals, commands and service with the StrangeIoC binders. Saving
 * credentials runs three commands in order; each returns early unless the current login type is
 * its own, and the one that matches calls Fail, which ends the sequence.
 */
using Assets.Game.Scripts.LoginService.Commands;
using Assets.Game.Scripts.LoginService.Services;
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.Game.Scripts.LoginService
{
    internal class LoginConfig
    {
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder)
        {
            injectionBinder.Bind<LoginStartSignal>().ToSingleton();
            commandBinder.Bind<LoginResultSignal>().To<LoginResultCommand>();
            commandBinder.Bind<FacebookLoginSignal>().To<FacebookLogin2Command>();
            commandBinder.Bind<GalberelLoginSignal>().To<GalberelLogin2Command>();
            commandBinder.Bind<GuestLoginSignal>().To<GuestLogin2Command>();
            commandBinder.Bind<SaveLoginCredentialsSignal>().InSequence()
                .To<SaveFacebookLoginCredentialsCommand>()
                .To<SaveGalberelLoginCredentialsCommand>()
                .To<SaveGuestLoginCredentialsCommand>();

            // The error signal is bound as a cross-context singleton only if it has no binding
            // yet, so an existing binding is reused rather than replaced.
            if (injectionBinder.GetBinding<SmartFoxLoginErrorSignal>() == null)
            {
                injectionBinder.Bind<SmartFoxLoginErrorSignal>().ToSingleton().CrossContext();
            }
            commandBinder.Bind<SmartFoxLoginErrorSignal>().To<LoginErrorCommand>();

            // A single cross-context instance holds the login info for every context.
            injectionBinder.Bind<ILoginService>().To<Service>().ToSingleton().CrossContext();
        }
    }
}
