/*
 * A StrangeIoC signal carrying the new root; Service dispatches it only when SetRoot receives a
 * different root.
 */
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.ViewManagerService.Signals {
    public class ViewRootChangedSignal : Signal<RectTransform> {

        public ViewRootChangedSignal() {}
    }
}
