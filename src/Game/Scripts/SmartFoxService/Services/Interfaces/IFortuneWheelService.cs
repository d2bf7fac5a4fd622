/*
 * Fortune wheel state and actions: Ask resolves four values and Roll two, both with force
 * defaulting to false; Use, Collect and ExtraRollUsed take no arguments.
 */
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IFortuneWheelService
    {
        bool IsAvailable { get; }
        string TimeLeft { get; }
        int Reward { get; }
        int DailyReward { get; }
        int TotalReward { get; }
        IPromise<long, float, int, bool> Ask(bool force = false);
        IPromise<int, int> Roll(bool force = false);
        void Use();
        void Collect();
        void ExtraRollUsed();
    }
}
