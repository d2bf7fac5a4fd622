/*
 * Holds the friend list and a block list of users, and clears both when the connection is lost.
 * RequestFriends only sends "$FFS"; the list changes through SetFriends, which replaces it and
 * broadcasts a copy on SmartFoxFriendsUpdated.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections.Generic;

namespace Assets.Game.Scripts.SmartFoxService.Services {

	internal class FriendsService : IFriendsService {

		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		[Inject]
		public SmartFoxFriendsUpdatedSignal SmartFoxFriendsUpdated { get; set; }

		[Inject]
		public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }

        private List<FriendHelper> _friends = new List<FriendHelper>();
		private List<User> _blockedRequests = new List<User>();

		[PostConstruct]
		public void PostConstruct() {
			this.SmartFoxConnectionLost.AddListener(this.OnSmartFoxConnectionLost);
		}

		private void OnSmartFoxConnectionLost(string reason, BaseEvent e) {
			this.Reset();
		}

		private void Reset() {
			_friends.Clear();
			_blockedRequests.Clear();
		}

		public void RequestFriends() {
			this.SmartFoxService.Send(new ExtensionRequest("$FFS", SFSObject.NewInstance()), SmartFoxQueueType.NONE);
		}

		/// <summary>
		/// Returns a new array on each call, so callers cannot change the stored list through it.
		/// </summary>
		public FriendHelper[] GetFriends() {
		    return _friends.ToArray();
		}

		/// <summary>
		/// Copies the array into a new list; a null array makes the List constructor throw
		/// ArgumentNullException before the signal fires.
		/// </summary>
		public void SetFriends(FriendHelper[] friends) {
			_friends = new List<FriendHelper>(friends);
			this.SmartFoxFriendsUpdated.Dispatch(this.GetFriends());
		}

		/// <summary>
		/// Matching uses List.IndexOf, so it depends on how User compares for equality;
		/// BlockRequests checks first, so each user is stored once.
		/// </summary>
		public bool IsRequestsBlocked(User user) {
			return _blockedRequests.IndexOf(user) > -1;
		}

		public void BlockRequests(User user) {
			if (IsRequestsBlocked(user)) return;
			_blockedRequests.Add(user);
		}

	    /// <summary>
	    /// The user's Name is sent as the "receiverId" of the "$SZL" request.
	    /// </summary>
	    public void SendZL(User user) {
	        SendZL(user.Name);
	    }

		public void SendZL(string id) {
		    SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutUtfString("receiverId", id);
			this.SmartFoxService.Send(new ExtensionRequest("$SZL", sfsObject), SmartFoxQueueType.NONE);
		}

	}

}
