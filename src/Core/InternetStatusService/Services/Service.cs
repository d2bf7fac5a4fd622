/*
 * Polls the engine's reachability flag every five seconds and dispatches
 * InternetStatusChangedSignal only when the status differs from the last one. The loop runs as a
 * coroutine on the injected routine runner: InitService starts it, restarting one that is already
 * running, and KillService stops it. Check can also be called on its own and answers through a
 * promise that is dispatched before it is returned.
 */
using System.Collections;
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using Assets.Core.InternetStatusService.Signals;
using Assets.Core.InternetStatusService.Services.Enums;
using Assets.Core.InternetStatusService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;

namespace Assets.Core.InternetStatusService.Services {
    /// <summary>
    /// Reads the reachability the engine reports. Status starts as None, so the first check always
    /// announces a status.
    /// </summary>
    internal class Service : IInternetStatusService {

        /// <summary>
        /// Seconds between polls; the first check runs as soon as the coroutine starts, then at 5
        /// s, 10 s, and so on.
        /// </summary>
        private const float CheckInterval = 5f;

        [Inject]
        public InternetStatusChangedSignal InternetStatusChanged {get; set;}

        [Inject]
        public IRoutineRunnerService RoutineRunnerService {get; set;}

        public InternetStatus Status {get; private set;}

        /// <summary>
        /// The running loop's enumerator, kept so that StopCoroutine stops that same instance; it
        /// is null while no loop runs.
        /// </summary>
        private IEnumerator _routine;

        public Service() {}

        public void InitService() {
            // Stopping first means a second InitService call replaces the loop instead of leaving
            // two loops polling.
            KillService();
            _routine = CheckRoutine();
            RoutineRunnerService.StartCoroutine(_routine);
        }

        public void KillService() {
            if (_routine != null) {
                RoutineRunnerService.StopCoroutine(_routine);
                _routine = null;
            }
        }

        public IPromise<InternetStatus> Check() {
            Promise<InternetStatus> promise = new Promise<InternetStatus>();
            // SetStatus runs first, so Status already holds the new value when the promise is
            // dispatched with it.
            SetStatus(Application.internetReachability == NetworkReachability.NotReachable ? InternetStatus.NotReachable : InternetStatus.Reachable);
            promise.Dispatch(Status);
            return promise;
        }

        public void SetStatus(InternetStatus status) {
            // With an equal status nothing is dispatched, so a long offline stretch sends
            // NotReachable only once.
            if (Status == status) {
                return;
            }

            Status = status;
            InternetStatusChanged.Dispatch(status);
        }

        private IEnumerator CheckRoutine() {
            while (true) {
                // The returned promise is ignored; the loop only needs the status update that
                // Check makes.
                Check();
                yield return new WaitForSeconds(CheckInterval);
            }
        }
    }
}
