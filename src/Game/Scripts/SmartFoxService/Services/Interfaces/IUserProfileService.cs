/*
 * Fetches UserProfileVO promises by User or id and exposes VIPStatus; block, friend and
 * friend-request actions also come in User and string id forms. Block and AddFriend take a status
 * defaulting to true.
 */
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface IUserProfileService
    {
        VIPStatusVO VIPStatus { get; }
        IPromise<UserProfileVO> Get(User user);
        IPromise<UserProfileVO> Get(string id);
        void Block(User user, bool status = true);
        void Block(string id, bool status = true);
        void AddFriend(User user, bool status = true);
        void AddFriend(string id, bool status = true);
        void AcceptFriendRequest(User user);
        void AcceptFriendRequest(string id);
        void RequestVIPStatus();
    }
}
