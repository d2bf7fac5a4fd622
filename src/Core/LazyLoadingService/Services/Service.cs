using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Core.LazyLoadingService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;

namespace Assets.Core.LazyLoadingService.Services {
    /// <summary>
    /// Watches the lazy elements under the view root once a frame. An element counts as visible
    /// while it is active in the hierarchy. It hears of its first visibility with firstTime set,
    /// then of each change.
    /// </summary>
    internal class Service : ILazyLoadingService {

        [Inject]
        public IViewManagerService ViewManagerService {get; set;}

        [Inject]
        public IRoutineRunnerService RoutineRunnerService {get; set;}

        // Elements that have been called, with the visibility they were last told.
        private Dictionary<ILazyUIElement, bool> _visible = new Dictionary<ILazyUIElement, bool>();

        public Service() {}

        public void Init() {
            RoutineRunnerService.StartCoroutine(Watch());
        }

        private IEnumerator Watch() {
            while (true) {
                if (ViewManagerService.GetRoot() != null) {
                    Update(ViewManagerService.GetRoot());
                }

                yield return null;
            }
        }

        /// <summary>
        /// Elements no longer under the root are forgotten.
        /// </summary>
        private void Update(RectTransform root) {
            Dictionary<ILazyUIElement, bool> visible = new Dictionary<ILazyUIElement, bool>();

            foreach (ILazyUIElement element in root.GetComponentsInChildren<ILazyUIElement>(true)) {
                bool now = ((MonoBehaviour) element).gameObject.activeInHierarchy;
                bool before;
                bool known = _visible.TryGetValue(element, out before);

                if (known ? before != now : now) {
                    element.OnLazyUIElement(now, !known);
                }

                if (known || now) {
                    visible[element] = now;
                }
            }

            _visible = visible;
        }
    }
}
