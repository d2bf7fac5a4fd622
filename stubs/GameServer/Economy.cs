// The game server stand-in's economy commands: the fortune wheel ($VOF), the rewarded video ($GB) and purchase
// receipts ($MBP, always refused: no store stands behind this server).
using System;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Zone
    {
        // The wheel's prizes by index (the client's FortuneWheelService table), the daily bonus added to each, the
        // wheel's cooldown, and the chips one watched video gives.
        private static readonly int[] WheelPrizes = { 2000, 50000, 3000, 5000, 1000, 6000, 7000, 3000, 20000, 5000, 2000, 7500, 1000, 7500 };
        private const int WheelBonus = 1000;
        private const long WheelCooldown = 8 * 60 * 60 * 1000;
        private const int VideoReward = 1000;

        // "ask" answers the cooldown's elapsed ms; "roll" picks a prize while the wheel is free or an extra roll is
        // granted; "roll_used" starts the cooldown; "collect" adds the prize and the bonus to "point";
        // "extra_roll" grants one more roll per cooldown.
        [Command("$VOF")]
        private void FortuneWheel(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            var account = AccountOf(user.Name);
            var elapsed = account.WheelUsed == default ? WheelCooldown : Math.Min(WheelCooldown, (long)(DateTime.UtcNow - account.WheelUsed).TotalMilliseconds);
            var free = elapsed >= WheelCooldown;
            var cmd = parameters.GetUtfString("cmd");
            var reply = new SFSObject();
            var data = new SFSObject();
            reply.PutUtfString("cmd", cmd);
            switch (cmd)
            {
                case "ask":
                    data.PutLong("t", elapsed);
                    data.PutInt("b", WheelBonus);
                    data.PutInt("e", account.ExtraRollUsed && !free ? 1 : 0);
                    reply.PutSFSObject("data", data);
                    break;
                case "roll":
                    if (!free && !account.ExtraRoll) return;
                    account.ExtraRoll = false;
                    account.Prize = Random.Shared.Next(WheelPrizes.Length);
                    data.PutInt("i", account.Prize);
                    reply.PutSFSObject("data", data);
                    break;
                case "roll_used":
                case "collect":
                    if (account.Prize < 0) return;
                    if (free)
                    {
                        account.WheelUsed = DateTime.UtcNow;
                        account.ExtraRollUsed = false;
                    }
                    if (cmd == "roll_used") break;
                    GiveChips(user.Name, WheelPrizes[account.Prize] + WheelBonus);
                    account.Prize = -1;
                    break;
                case "extra_roll":
                    if (!free && !account.ExtraRollUsed) account.ExtraRoll = account.ExtraRollUsed = true;
                    return;
                default:
                    return;
            }
            Send(user, "$VOF", reply);
        }

        [Command("$GB")]
        private void GameBonus(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            if (parameters.GetUtfString("cmd") == "collect")
            {
                GiveChips(user.Name, VideoReward);
                return;
            }
            var reply = new SFSObject();
            reply.PutUtfString("cmd", "ask");
            reply.PutInt("reward", VideoReward);
            Send(user, "$GB", reply);
        }

        // The client reads no answer: the receipt is refused (nothing credited) and the refusal is logged.
        [Command("$MBP")]
        private void MobileBuyProduct(ZoneUser user, ISFSObject parameters, ZoneRoom room)
        {
            Console.Error.WriteLine("GameServer: purchase " + parameters.GetUtfString("id") + " of " + user.Name + " refused: no store validates receipts here");
        }
    }
}
