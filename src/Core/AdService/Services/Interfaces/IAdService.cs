/*
 * Contract for an ad service keyed by placement id: setup, availability checks, a rewarded ad
 * shown through a promise of its outcome, and turning tracking of a placement's state on and off.
 */
using Assets.Core.AdService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.Core.AdService.Services.Interfaces
{
    internal interface IAdService
    {
        void Init();
        bool IsAvailable(string placementId);
        IPromise<RewardedAdResult> ShowRewardedAd(string placementId);
        void TrackPlacementState(string placementId);
        void UntrackPlacementState(string placementId);
    }
}
