/*
 * Registers the report service as one singleton shared across contexts, so every context sends
 * reports through the same instance.
 */
using Assets.Game.Scripts.ReportService.Services;
using Assets.Game.Scripts.ReportService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.Game.Scripts.ReportService
{
    internal class ReportConfig
    {
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder)
        {
            injectionBinder.Bind<IReportService>().To<Service>().ToSingleton().CrossContext();
        }
    }
}
