/*
 * Binds ILazyLoadingService to the lazy-loading Service as a singleton for this context only, not
 * across contexts. No commands or mediators are bound, and the service's watch loop starts only
 * when Init is called.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.LazyLoadingService.Services;
using Assets.Core.LazyLoadingService.Services.Interfaces;

namespace Assets.Core.LazyLoadingService {
    internal class LazyLoadingConfig {

        public LazyLoadingConfig() {}

        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<ILazyLoadingService>().To<Service>().ToSingleton();
        }
    }
}
