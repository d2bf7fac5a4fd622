/*
 * Requests a leaderboard and holds its LeaderboardItemHelper entries through get and set.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface ILeaderboardService
    {
        void RequestLeaderboard();
        LeaderboardItemHelper[] GetLeaderboard();
        void SetLeaderboard(LeaderboardItemHelper[] items);
    }
}
