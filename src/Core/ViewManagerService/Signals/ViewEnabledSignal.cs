/*
 * A StrangeIoC signal carrying a view; dispatched before activation and right after a view is
 * created.
 */
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.ViewManagerService.Signals {
    public class ViewEnabledSignal : Signal<MonoBehaviour> {

        public ViewEnabledSignal() {}
    }
}
