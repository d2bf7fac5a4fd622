// Stand-in for the ad network, which is not rebuilt: ads are available once Init has run, and
// every rewarded ad is watched to the end.
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using Assets.Core.AdService.Signals;
using Assets.Core.AdService.Services.Enums;
using Assets.Core.AdService.Services.Interfaces;

namespace Assets.Core.AdService.Services {
    internal class Service : IAdService {

        [Inject]
        public AdStatusChangedSignal AdStatusChanged {get; set;}

        private bool _ready;
        private List<string> _tracked = new List<string>();

        public Service() {}

        /// <summary>
        /// Runs on every connection result; only the first call reports the tracked placements.
        /// </summary>
        public void Init() {
            if (_ready) {
                return;
            }

            _ready = true;

            foreach (string placementId in _tracked) {
                AdStatusChanged.Dispatch(placementId, true);
            }
        }

        public bool IsAvailable(string placementId) {
            return _ready;
        }

        public IPromise<RewardedAdResult> ShowRewardedAd(string placementId) {
            Promise<RewardedAdResult> promise = new Promise<RewardedAdResult>();
            promise.Dispatch(RewardedAdResult.Finished);
            return promise;
        }

        public void TrackPlacementState(string placementId) {
            if (_tracked.Contains(placementId)) {
                return;
            }

            _tracked.Add(placementId);

            if (_ready) {
                AdStatusChanged.Dispatch(placementId, true);
            }
        }

        public void UntrackPlacementState(string placementId) {
            _tracked.Remove(placementId);
        }
    }
}
