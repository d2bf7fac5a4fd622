using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.RoutineRunnerService.Services;
using Assets.Core.RoutineRunnerService.Interfaces;

namespace Assets.Core.RoutineRunnerService {
    internal class RoutineRunnerServiceConfig {

        public RoutineRunnerServiceConfig() {}

        /// <summary>
        /// Every context calls this for its own runner, placed under its own context view.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<IRoutineRunnerService>().To<Service>().ToSingleton();
        }
    }
}
