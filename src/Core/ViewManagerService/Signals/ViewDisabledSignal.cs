/*
 * A StrangeIoC signal carrying a view; dispatched before deactivation and also when a view is
 * destroyed.
 */
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.ViewManagerService.Signals {
    public class ViewDisabledSignal : Signal<MonoBehaviour> {

        public ViewDisabledSignal() {}
    }
}
