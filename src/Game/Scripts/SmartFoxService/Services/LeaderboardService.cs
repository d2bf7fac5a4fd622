/*
 * Caches the server's top-players list. RequestLeaderboard sends an empty extension request, and
 * the parsed reply rows reach SetLeaderboard, which replaces the list and dispatches a copy.
 * GetLeaderboard hands out copies on demand. The list lives only in memory and starts empty.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections.Generic;

namespace Assets.Game.Scripts.SmartFoxService.Services {

	/// <summary>
	/// Holds the last "$TP" leaderboard; it is emptied on connection loss.
	/// </summary>
	internal class LeaderboardService : ILeaderboardService {

		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		[Inject]
		public SmartFoxLeaderboardUpdatedSignal SmartFoxLeaderboardUpdated { get; set; }

		[Inject]
		public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }

		private List<LeaderboardItemHelper> _leaderboard = new List<LeaderboardItemHelper>();

		[PostConstruct]
		public void PostConstruct() {
			this.SmartFoxConnectionLost.AddListener(this.OnSmartFoxConnectionLost);
		}

		private void OnSmartFoxConnectionLost(string reason, BaseEvent e) {
			_leaderboard.Clear();
		}

		/// <summary>
		/// The reply is parsed by ParseLeaderboardCommand, which calls SetLeaderboard.
		/// </summary>
		public void RequestLeaderboard() {
			this.SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.TopPlayers, SFSObject.NewInstance()), SmartFoxQueueType.NONE);
		}

		public LeaderboardItemHelper[] GetLeaderboard() {
			// ToArray returns a fresh array, so callers can reorder or edit it without touching
			// the cache. Before the first reply, or after a lost connection, it is empty.
			return _leaderboard.ToArray();
		}

		public void SetLeaderboard(LeaderboardItemHelper[] items) {
			// The list constructor copies the incoming rows, so later changes to the caller's
			// array do not reach the cache; a null array throws here before anything is
			// dispatched.
			_leaderboard = new List<LeaderboardItemHelper>(items);
			// Listeners get their own copy, as GetLeaderboard builds a new array on each call.
			this.SmartFoxLeaderboardUpdated.Dispatch(this.GetLeaderboard());
		}

	}

}
