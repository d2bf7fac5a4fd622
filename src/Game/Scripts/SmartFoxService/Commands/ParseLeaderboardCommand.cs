/*
 * Builds leaderboard entries from a "$TP" extension response: every key in the payload maps to one
 * nested SFSObject, which becomes the Data of a LeaderboardItemHelper, and the whole array goes to
 * ILeaderboardService.SetLeaderboard.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using System.Collections.Generic;
    using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;

    internal class ParseLeaderboardCommand : Command
    {
        [Inject]
        public string Command { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public ILeaderboardService LeaderboardService { get; set; }

        public override void Execute()
        {
            if (this.Command != "$TP")
            {
                return;
            }

            // With payload keys a and b the service receives two helpers, one wrapping each nested
            // object; the keys themselves are not kept.
            List<LeaderboardItemHelper> leaderboard = new List<LeaderboardItemHelper>();
            string[] keys = this.Data.GetKeys();

            for (int i = 0; i < keys.Length; i++)
            {
                var item = new LeaderboardItemHelper
                {
                    Data = this.Data.GetSFSObject(keys[i])
                };

                leaderboard.Add(item);
            }

            // No sorting happens here, so entry order is whatever GetKeys produced, and an empty
            // payload yields an empty array.
            this.LeaderboardService.SetLeaderboard(leaderboard.ToArray());

            this.Fail();
        }
    }
}
