using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.InternetStatusService.Signals;
using Assets.Core.InternetStatusService.Services;
using Assets.Core.InternetStatusService.Services.Interfaces;

namespace Assets.Core.InternetStatusService {
    internal class InternetStatusConfig {

        public InternetStatusConfig() {}

        /// <summary>
        /// The context binds the change signal to its command; the signal itself is one instance
        /// shared by the service and the command binder.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<InternetStatusChangedSignal>().ToSingleton();
            injectionBinder.Bind<IInternetStatusService>().To<Service>().ToSingleton();
        }
    }
}
