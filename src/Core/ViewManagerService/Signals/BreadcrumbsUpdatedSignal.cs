/*
 * A StrangeIoC signal carrying an int; BreadcrumbsService dispatches it with the trail's new
 * length.
 */
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.ViewManagerService.Signals {
    public class BreadcrumbsUpdatedSignal : Signal<int> {

        public BreadcrumbsUpdatedSignal() {}
    }
}
