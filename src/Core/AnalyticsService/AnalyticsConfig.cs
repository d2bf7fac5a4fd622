/*
 * Registers Service as the single IAnalyticsService instance and marks it cross-context, so other
 * contexts that inject the interface get this same object, with whatever adapters were added to
 * it, rather than a new one.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.AnalyticsService.Services;
using Assets.Core.AnalyticsService.Services.Interfaces;

namespace Assets.Core.AnalyticsService {
    internal class AnalyticsConfig {

        public AnalyticsConfig() {}

        /// <summary>
        /// Shared across contexts because the cross-context SmartFox service logs through it.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<IAnalyticsService>().To<Service>().ToSingleton().CrossContext();
        }
    }
}
