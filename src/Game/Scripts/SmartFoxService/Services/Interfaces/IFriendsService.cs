/*
 * Friend list of FriendHelper items with request, get and set calls, per-user request blocking,
 * and SendZL by User or id.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IFriendsService
    {
        void RequestFriends();
        FriendHelper[] GetFriends();
        void SetFriends(FriendHelper[] items);
        bool IsRequestsBlocked(User user);
        void BlockRequests(User user);
        void SendZL(User user);
        void SendZL(string id);
    }
}
