/*
 * Registers the ad service with the injector as two singletons, the status signal and Service
 * behind IAdService, so Service's injected AdStatusChanged and every class that injects the signal
 * share one instance for availability reports.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.AdService.Signals;
using Assets.Core.AdService.Services;
using Assets.Core.AdService.Services.Interfaces;

namespace Assets.Core.AdService {
    internal class AdConfig {

        public AdConfig() {}

        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<AdStatusChangedSignal>().ToSingleton();
            injectionBinder.Bind<IAdService>().To<Service>().ToSingleton();
        }
    }
}
