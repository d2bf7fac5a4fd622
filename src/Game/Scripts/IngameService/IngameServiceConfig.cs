/*
 * Registers the in-game models and the scoreboard-updated signal as cross-context singletons; the
 * game context calls it from its service setup.
 */
using Assets.Game.Scripts.IngameService.Models;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.IngameService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.Game.Scripts.IngameService
{
    internal class IngameServiceConfig
    {
        public IngameServiceConfig()
        {
        }

        /// <summary>
        /// Takes all three binders for a uniform signature, but only the injection binder is used.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder)
        {
            injectionBinder.Bind<ScoreboardUpdatedSignal>().ToSingleton().CrossContext();
            // Code that injects IIngameModel in any sharing context gets the same IngameModel
            // instance, so game state is shared.
            injectionBinder.Bind<IIngameModel>().To<IngameModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IScoreboardModel>().To<ScoreboardModel>().ToSingleton().CrossContext();
        }
    }
}
