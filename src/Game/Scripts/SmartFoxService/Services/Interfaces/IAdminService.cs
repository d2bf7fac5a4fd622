/*
 * Admin actions over SmartFox: kicking all users, room chat clearing and toggling, visibility,
 * marquee message review, user lookups, privilege changes and bulk unban. Lookups return
 * ISFSObject promises, while the other calls return nothing or, for GetRoomChatActive, a bool.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IAdminService
    {
        void KickAllUsers(bool isUpdate = false);
        void ClearRoomChat();
        bool GetRoomChatActive();
        void SetRoomChatActive(bool status = true);
        void SetVisible(bool visible = true);
        IPromise<ISFSObject> GetMarqueeMessages();
        void VerifyMarqueeMessage(int id, bool status);
        IPromise<ISFSObject> GetUserDetails(string name);
        void UpdatePrivilegeLevel(string name, int level);
        void BulkUnban(string adminName);
        IPromise<ISFSObject> ListUsersWithSameIP(string name);
        IPromise<ISFSObject> ListUsersWithSameName(string name);
    }
}
