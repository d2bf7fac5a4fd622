using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.LocalizationService.Signals {
    /// <summary>
    /// Carries the language the texts are shown in after it changes.
    /// </summary>
    internal class LanguageChangedSignal : Signal<SystemLanguage> {

        public LanguageChangedSignal() {}
    }
}
