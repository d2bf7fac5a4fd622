/*
 * Asks for a rewarded-video reward as an int promise, with force defaulting to false, then
 * Collect.
 */
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IRewardedVideoSmartFoxService
    {
        int Reward { get; }
        IPromise<int> Ask(bool force = false);
        void Collect();
    }
}
