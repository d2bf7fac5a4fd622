using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Game.Scripts.SmartFoxService.Services
{
    /// <summary>
    /// Moderator actions on one user. Each only asks the server, which applies it and updates the
    /// user's variables; nothing waits for a reply.
    /// </summary>
    internal class ProfileAdminService : IProfileAdminService
    {
        /// <summary>
        /// The chips AddChip adds and SetChip sets, as the admin panel tells the moderator.
        /// </summary>
        private const int ChipAmount = 20000;

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        /// <summary>
        /// None lifts every silence, Room silences the salon chat, Everywhere all chats.
        /// </summary>
        public void Mute(User user, MuteType type)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("userName", user.Name);
            data.PutInt("type", (int)type);
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.UserSilence, data), SmartFoxQueueType.NONE);
        }

        public void Kick(User user)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("userName", user.Name);
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.KickUserFromSystem, data), SmartFoxQueueType.NONE);
        }

        public void Ban(User user, int duration, string reason, bool ip = false)
        {
            Ban(user.Name, duration, reason, ip);
        }

        /// <summary>
        /// A duration of 0 lifts the ban; ip bans or unbans the user's IP address instead.
        /// </summary>
        public void Ban(string name, int duration, string reason, bool ip = false)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("userName", name);
            data.PutInt("duration", duration);
            data.PutUtfString("reason", reason);
            data.PutBool("ip", ip);
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.BanUserFromSystem, data), SmartFoxQueueType.NONE);
        }

        public void AddChip(User user)
        {
            SendChip(user, true);
        }

        public void SetChip(User user)
        {
            SendChip(user, false);
        }

        private void SendChip(User user, bool add)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutUtfString("userName", user.Name);
            data.PutInt("point", ChipAmount);
            data.PutBool("add", add);
            SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.SetUserPoint, data), SmartFoxQueueType.NONE);
        }
    }
}
