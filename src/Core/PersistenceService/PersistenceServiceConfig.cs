/*
 * Registers the PlayerPrefs-backed persistence service as one IPersistenceService instance for
 * every context.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.PersistenceService.Services;
using Assets.Core.PersistenceService.Services.Interfaces;

namespace Assets.Core.PersistenceService {
    internal class PersistenceServiceConfig {

        public PersistenceServiceConfig() {}

        /// <summary>
        /// Shared across contexts because the cross-context login service stores its credentials
        /// through it.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            // ToSingleton gives every injection the same instance, and CrossContext lets other
            // contexts resolve to this binding rather than making their own.
            injectionBinder.Bind<IPersistenceService>().To<Service>().ToSingleton().CrossContext();
        }
    }
}
