/*
 * Moderation of a user: mute with a MuteType scope, kick, ban by User or name with duration,
 * reason and optional ip flag, and chip changes.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Enums;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IProfileAdminService
    {
        void Mute(User user, MuteType type);
        void Kick(User user);
        void Ban(User user, int duration, string reason, bool ip = false);
        void Ban(string name, int duration, string reason, bool ip = false);
        void AddChip(User user);
        void SetChip(User user);
    }
}
