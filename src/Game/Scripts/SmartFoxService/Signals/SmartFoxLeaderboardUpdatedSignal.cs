/*
 * Signal passing an array of LeaderboardItemHelper objects; listeners receive the whole array at
 * once.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxLeaderboardUpdatedSignal : Signal<LeaderboardItemHelper[]>
    {
        public SmartFoxLeaderboardUpdatedSignal()
            : base()
        {
        }
    }
}
