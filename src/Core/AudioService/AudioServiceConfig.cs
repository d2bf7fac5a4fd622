using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.AudioService.Commands;
using Assets.Core.AudioService.Models;
using Assets.Core.AudioService.Models.Interfaces;
using Assets.Core.AudioService.Signals;

namespace Assets.Core.AudioService {
    internal class AudioServiceConfig {

        public AudioServiceConfig() {}

        /// <summary>
        /// The Pişti context's mediators play sounds through the same signal, and the cross-context
        /// SmartFox service sets the master volume, so both are shared across contexts. The command
        /// is bound here, so every sound plays through this context's model.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<PlayAudioSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAudioModel>().To<AudioModel>().ToSingleton().CrossContext();

            commandBinder.Bind<PlayAudioSignal>().To<PlayAudioCommand>();
        }
    }
}
