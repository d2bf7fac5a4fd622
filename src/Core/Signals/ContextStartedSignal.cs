/*
 * A StrangeIoC signal with no payload; listeners are called without arguments.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.Signals {
    internal class ContextStartedSignal : Signal {

        public ContextStartedSignal() {}
    }
}
