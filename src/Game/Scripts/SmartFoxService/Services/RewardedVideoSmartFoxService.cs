using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using System.Collections.Generic;

namespace Assets.Game.Scripts.SmartFoxService.Services {

	/// <summary>
	/// Asks the server how many chips a watched rewarded video gives, and collects them once the
	/// video has been watched. The amount is cached until the connection drops.
	/// </summary>
	internal class RewardedVideoSmartFoxService : IRewardedVideoSmartFoxService {

		private const string CommandKey = "cmd";
		private const string CommandAsk = "ask";
		private const string CommandCollect = "collect";
		private const string RewardKey = "reward";

		private bool _cached = false;
		private List<IPromise<int>> _askPromises = new List<IPromise<int>>();

		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		[Inject]
		public SmartFoxExtensionResponseSignal SmartFoxExtensionResponse { get; set; }

		[Inject]
		public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }

		public int Reward { get; private set; }

		[PostConstruct]
		public void PostConstruct() {
			this.SmartFoxExtensionResponse.AddListener(this.OnSmartFoxExtensionResponse);
			this.SmartFoxConnectionLost.AddListener(this.OnSmartFoxConnectionLost);
		}

		private void OnSmartFoxConnectionLost(string reason, BaseEvent e) {
			_askPromises.Clear();
			_cached = false;
			Reward = 0;
		}

		/// <summary>
		/// With force false and a cached amount, dispatches it at once; otherwise every pending
		/// ask is answered by the next ask reply.
		/// </summary>
		public IPromise<int> Ask(bool force = false) {
			Promise<int> promise = new Promise<int>();

			if (_cached && !force) {
				promise.Dispatch(Reward);
				return promise;
			}

			_askPromises.Add(promise);

			ISFSObject data = SFSObject.NewInstance();
			data.PutUtfString(CommandKey, CommandAsk);
			this.SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.GameBonus, data), SmartFoxQueueType.NONE);

			return promise;
		}

		/// <summary>
		/// The server credits the chips through the user's "point" variable.
		/// </summary>
		public void Collect() {
			ISFSObject data = SFSObject.NewInstance();
			data.PutUtfString(CommandKey, CommandCollect);
			this.SmartFoxService.Send(new ExtensionRequest(SmartFoxExtensionCommands.GameBonus, data), SmartFoxQueueType.NONE);
		}

		private void OnSmartFoxExtensionResponse(string command, ISFSObject parameters, BaseEvent e) {
			if (command != SmartFoxExtensionCommands.GameBonus || parameters.GetUtfString(CommandKey) != CommandAsk) return;
			_cached = true;
			Reward = parameters.GetInt(RewardKey);
			// Copied and cleared first, so a callback that asks again waits for the next reply.
			List<IPromise<int>> askPromises = new List<IPromise<int>>(_askPromises);
			_askPromises.Clear();
			foreach (IPromise<int> promise in askPromises) {
				promise.Dispatch(Reward);
			}
		}

	}

}
