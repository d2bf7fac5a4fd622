/*
 * Runs the client side of a server wheel feature. Every request is one extension command "$VOF"
 * with a "cmd" sub-key, and every reply comes back through OnSmartFoxExtensionResponse, which
 * PostConstruct wires up. Ask and Roll return promises that resolve at once from cached state or
 * wait in a queue until the matching reply arrives. Use and Collect replies trigger a forced Ask
 * to refresh that cache. The cached server time and the Unity clock at arrival drive IsAvailable
 * and TimeLeft, and a lost connection wipes all cached state and queued promises.
 */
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
using UnityEngine;


namespace Assets.Game.Scripts.SmartFoxService.Services {

	internal class FortuneWheelService : IFortuneWheelService {

        /// <summary>
        /// Indexed by the value from a roll reply; Reward turns any index outside 0..13 into 0.
        /// </summary>
        private static readonly int[] RewardsByIndex = new int[] { 2000, 50000, 3000, 5000, 1000, 6000, 7000, 3000, 20000, 5000, 2000, 7500, 1000, 7500 };
        /// <summary>
        /// Eight hours in milliseconds (8 × 60 × 60 × 1000), the countdown length that
        /// CalculatedTime measures against.
        /// </summary>
        private const long EightHours = 28800000;

        private const string RequestCommandKey = "$VOF";
	    private const string CommandKey = "cmd";
	    private const string CommandAsk = "ask";
	    private const string CommandRoll = "roll";
        private const string CommandUse = "roll_used";
        private const string CommandCollect = "collect";
        private const string CommandExtraRoll = "extra_roll";
        private const string DataKey = "data";

	    /// <summary>
	    /// Stays false until an ask reply is stored; until then CalculatedTime returns the full
	    /// EightHours and Ask always goes to the server.
	    /// </summary>
	    private bool _cached = false;
	    private long _time = 0;
	    private float _localTime = 0f;
	    private int _bonus = 0;
	    private List<IPromise<long, float, int, bool>> _askPromises = new List<IPromise<long, float, int, bool>>();
	    private List<IPromise<int, int>> _rollPromises = new List<IPromise<int, int>>();
        private bool _extraRollUsed = true;
        /// <summary>
        /// -1 means no roll result is held; only a roll reply and Reset change it.
        /// </summary>
        private int _index = -1;

	    [Inject]
	    public ISmartFoxService SmartFoxService { get; set; }

	    [Inject]
	    public SmartFoxExtensionResponseSignal SmartFoxExtensionResponse { get; set; }

        [Inject]
        public FortuneWheelTimeUpdatedSignal FortuneWheelTimeUpdated { get; set; }

        [Inject]
		public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }

	    /// <summary>
	    /// True before any ask reply, because CalculatedTime then returns EightHours, and true
	    /// whenever CalculatedTime has clamped the remaining time to 0.
	    /// </summary>
	    public bool IsAvailable { get {
	        long time = CalculatedTime();
	        return time <= 0 || time >= EightHours;
	    } }

	    /// <summary>
	    /// Splits the remaining milliseconds into hh:mm:ss. For 790,000 ms: hour 0, minutes
	    /// floor(13.17) = 13, 10,000 ms left, seconds 10, giving "00:13:10".
	    /// </summary>
	    public string TimeLeft { get {
            if (IsAvailable) return string.Empty;
	        long time = CalculatedTime();
	        int hour = Mathf.FloorToInt(time / 60f/ 60f/ 1000f);
	        time -= hour * 60 * 60 * 1000;
	        int min = Mathf.Clamp(Mathf.FloorToInt(time / 60f / 1000f), 0, 59);
	        time -= min * 60 * 1000;
	        int sec = Mathf.Clamp(Mathf.FloorToInt(time / 1000f), 0, 59);
	        return hour.ToString("D2") + ":" + min.ToString("D2") + ":" + sec.ToString("D2");
	    } }

	    public int Reward { get { return _index < 0 || _index >= RewardsByIndex.Length ? 0 : RewardsByIndex[_index]; } }

	    public int DailyReward { get { return 1000; } }

        public int TotalReward { get { return Reward + DailyReward; } }

        [PostConstruct]
		public void PostConstruct() {
			this.SmartFoxExtensionResponse.AddListener(this.OnSmartFoxExtensionResponse);
			this.SmartFoxConnectionLost.AddListener(this.OnSmartFoxConnectionLost);
		}

		/// <summary>
		/// Pending ask and roll promises are dropped without being dispatched, so their callers get
		/// no result.
		/// </summary>
		private void OnSmartFoxConnectionLost(string reason, BaseEvent e) {
			this.Reset();
		}

		private void Reset() {
	        _askPromises.Clear();
	        _rollPromises.Clear();

	        _cached = false;
	        _time = 0;
	        _localTime = 0;
	        _bonus = 0;
	        _extraRollUsed = true;
	        _index = -1;
	    }

	    /// <summary>
	    /// With force false and a cached reply, the promise resolves immediately with the stored
	    /// values. Otherwise it joins the queue and a new ask is sent, so several uncached calls
	    /// send several requests and the first reply resolves them all.
	    /// </summary>
	    public IPromise<long, float, int, bool> Ask(bool force = false) {
	        Promise<long, float, int, bool> promise = new Promise<long, float, int, bool>();

            if (_cached && !force) {
	            promise.Dispatch(_time, _localTime, _bonus, _extraRollUsed);
	            return promise;
	        }

	        _askPromises.Add(promise);

	        ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString(CommandKey, CommandAsk);
			this.SmartFoxService.Send(new ExtensionRequest(RequestCommandKey, data), SmartFoxQueueType.NONE);

            return promise;

	    }

        /// <summary>
        /// Follows the same pattern as Ask, but the cache test is _index &gt; -1, so once a result
        /// is held a non-forced Roll returns it without contacting the server.
        /// </summary>
        public IPromise<int, int> Roll(bool force = false) {
            Promise<int, int> promise = new Promise<int, int>();

            if (_index > -1 && !force) {
                promise.Dispatch(_index, Reward);
                return promise;
            }

            _rollPromises.Add(promise);

            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString(CommandKey, CommandRoll);
			this.SmartFoxService.Send(new ExtensionRequest(RequestCommandKey, data), SmartFoxQueueType.NONE);

            return promise;
        }

        public void Use() {
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString(CommandKey, CommandUse);
			this.SmartFoxService.Send(new ExtensionRequest(RequestCommandKey, data), SmartFoxQueueType.NONE);
        }

        public void Collect() {
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString(CommandKey, CommandCollect);
			this.SmartFoxService.Send(new ExtensionRequest(RequestCommandKey, data), SmartFoxQueueType.NONE);
        }

        /// <summary>
        /// No reply case handles extra_roll, so the local flag changes only with a later ask reply.
        /// </summary>
        public void ExtraRollUsed() {
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString(CommandKey, CommandExtraRoll);
			this.SmartFoxService.Send(new ExtensionRequest(RequestCommandKey, data), SmartFoxQueueType.NONE);
        }

        /// <summary>
        /// Returns EightHours minus the server value "t", minus the whole local seconds since the
        /// reply. With t = 28,000,000 that gives 800,000; 10.5 s later floor(10.5) = 10 removes
        /// 10,000, leaving 790,000. Any result below 0 or at least EightHours becomes 0.
        /// </summary>
        private long CalculatedTime() {
            if (!_cached) return EightHours;
            long time = 0L;
            int millisecondsLeft = (int)(EightHours - _time);
            millisecondsLeft -= Mathf.FloorToInt(Time.time - _localTime) * 1000;
            time = millisecondsLeft;
            if (millisecondsLeft < 0 || millisecondsLeft >= EightHours) {
                time = 0;
            }
            return time;
        }

	    private void OnSmartFoxExtensionResponse(string command, ISFSObject parameters, BaseEvent e) {
			if (command != RequestCommandKey) return;
			string key = parameters.GetUtfString(CommandKey);
			switch (key) {
                case CommandAsk: {
                    _cached = true;
                    _time = parameters.GetSFSObject(DataKey).GetLong("t");
                    // Subtracting one second means a CalculatedTime call right after the reply
                    // already counts floor(1.0) = 1 elapsed second.
                    _localTime = Time.time - 1;
                    _bonus = parameters.GetSFSObject(DataKey).GetInt("b");
                    _extraRollUsed = parameters.GetSFSObject(DataKey).GetInt("e") == 1;

                    CalculatedTime();
                    if (this.SmartFoxService.Log) Debug.LogWarning("FortuneWheelService: " + key + " {time: " + _time + ", localTime: " + _localTime + ", bonus: " + _bonus + ", extraRollUsed: " + _extraRollUsed + " }");
                    FortuneWheelTimeUpdated.Dispatch(_time, _localTime, _bonus, _extraRollUsed);
                    // The queue is copied and cleared before dispatching, so a callback that calls
                    // Ask again adds to the fresh list and not to the one being iterated.
                    List<IPromise<long, float, int, bool>> askPromises = new List<IPromise<long, float, int, bool>>(_askPromises);
                    _askPromises.Clear();
                    foreach (Promise<long, float, int, bool> promise in askPromises) {
                        promise.Dispatch(_time, _localTime, _bonus, _extraRollUsed);
                    }
                    break;
                }
                case CommandRoll: {
                    _index = parameters.GetSFSObject(DataKey).GetInt("i");
                    if (this.SmartFoxService.Log) Debug.LogWarning("FortuneWheelService: " + key + " {index: " + _index + "}");
                    List<IPromise<int, int>> rollPromises = new List<IPromise<int, int>>(_rollPromises);
                    _rollPromises.Clear();
                    foreach (Promise<int, int> promise in rollPromises) {
                        promise.Dispatch(_index, Reward);
                    }
                    break;
                }
                // Use and Collect replies carry no data used here; each forces a fresh ask so that
                // the cached time, bonus and flag follow the server.
                case CommandUse: {
                    if (this.SmartFoxService.Log) Debug.LogWarning("FortuneWheelService: " + key);
                    Ask(true);
                    break;
                }
                case CommandCollect: {
                    if (this.SmartFoxService.Log) Debug.LogWarning("FortuneWheelService: " + key);
                    Ask(true);
                    break;
                }
			}
		}

	}

}
