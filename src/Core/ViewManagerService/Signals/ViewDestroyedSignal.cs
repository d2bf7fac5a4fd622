/*
 * A StrangeIoC signal carrying a view; Service dispatches it just before destroying the view's
 * GameObject.
 */
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.ViewManagerService.Signals {
    public class ViewDestroyedSignal : Signal<MonoBehaviour> {

        public ViewDestroyedSignal() {}
    }
}
