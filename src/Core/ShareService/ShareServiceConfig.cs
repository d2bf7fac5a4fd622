/*
 * Registers the share service with the StrangeIoC injection binder. A single NativeShareService
 * instance answers every IShareService injection, and CrossContext makes this binding visible to
 * other contexts as well.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.ShareService.Services;
using Assets.Core.ShareService.Services.Interfaces;

namespace Assets.Core.ShareService {
    internal class ShareServiceConfig {

        public ShareServiceConfig(){}

        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            
            injectionBinder.Bind<IShareService>().To<NativeShareService>().ToSingleton().CrossContext();
        }
    }
}
