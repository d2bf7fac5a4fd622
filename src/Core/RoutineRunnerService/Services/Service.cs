using System.Collections;
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.Core.RoutineRunnerService.Interfaces;

namespace Assets.Core.RoutineRunnerService.Services {
    /// <summary>
    /// Runs coroutines on a RoutineRunner on a child of the context view, so they live as long as
    /// the context.
    /// </summary>
    internal class Service : IRoutineRunnerService {

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView {get; set;}

        private RoutineRunner _runner;

        public Service() {}

        [PostConstruct]
        public void PostConstruct() {
            GameObject go = new GameObject("RoutineRunner");
            go.transform.SetParent(ContextView.transform, false);
            _runner = go.AddComponent<RoutineRunner>();
        }

        public Coroutine StartCoroutine(IEnumerator method) {
            return _runner.StartCoroutine(method);
        }

        public void StopCoroutine(IEnumerator routine) {
            _runner.StopCoroutine(routine);
        }

        public void StopAllCoroutines() {
            _runner.StopAllCoroutines();
        }
    }
}
