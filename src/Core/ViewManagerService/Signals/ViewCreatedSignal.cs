/*
 * A StrangeIoC signal carrying a view; Service dispatches it right after instantiating and
 * registering one.
 */
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.ViewManagerService.Signals {
    public class ViewCreatedSignal : Signal<MonoBehaviour> {

        public ViewCreatedSignal() {}
    }
}
