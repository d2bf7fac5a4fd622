using Assets.Core.InternetStatusService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.InternetStatusService.Signals {
    /// <summary>
    /// Carries the new status each time it differs from the previous one.
    /// </summary>
    internal class InternetStatusChangedSignal : Signal<InternetStatus> {

        public InternetStatusChangedSignal() {}
    }
}
