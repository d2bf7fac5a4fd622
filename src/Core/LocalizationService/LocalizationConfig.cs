/*
 * Registers the localization pieces with the injector: the language-changed signal as a singleton
 * of the context that runs Configure, and the translation service as one singleton shared with
 * other contexts.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.LocalizationService.Signals;
using Assets.Core.LocalizationService.Services;
using Assets.Core.LocalizationService.Services.Interfaces;

namespace Assets.Core.LocalizationService {
    internal class LocalizationConfig {

        public LocalizationConfig() {}

        /// <summary>
        /// The Pişti context's views translate their texts too, so the service is shared across
        /// contexts.
        /// </summary>
        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            // Without CrossContext, this signal is not shared with other contexts.
            injectionBinder.Bind<LanguageChangedSignal>().ToSingleton();
            // Service loads tr.mo in its field initializer, so this single instance reads the
            // catalog once.
            injectionBinder.Bind<ILocalizationService>().To<Service>().ToSingleton().CrossContext();
        }
    }
}
