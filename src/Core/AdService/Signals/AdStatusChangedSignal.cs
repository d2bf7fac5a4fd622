using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.AdService.Signals {
    /// <summary>
    /// Carries a placement id and whether an ad is available for it.
    /// </summary>
    internal class AdStatusChangedSignal : Signal<string, bool> {

        public AdStatusChangedSignal() {}
    }
}
