/*
 * Outcome of showing a rewarded ad: failed, skipped or watched to the end.
 */
namespace Assets.Core.AdService.Services.Enums
{
    public enum RewardedAdResult
    {
        Failed,
        Skipped,
        Finished
    }
}
