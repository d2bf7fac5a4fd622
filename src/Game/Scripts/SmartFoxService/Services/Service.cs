/*
 * Wraps a SmartFox WebSocket client for the game. It builds the client, connects and logs in using
 * config and login data, and turns each server event it listens to into a dispatch on an injected
 * signal, so other code only sees signals. Outgoing requests go through Send, which sends at once
 * while connected and otherwise may park the request in one of two queues: the connection handler
 * drains the first queue and the login handler drains the second. Reset replaces the client with a
 * fresh one and clears the session values; it runs on construction and again whenever the
 * connection is lost. The Log and LogFull flags gate console output in every handler.
 */
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Assets.Game.Scripts.SmartFoxService.Views;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections;
using System.Collections.Generic;
using Assets.Core.AudioService.Models.Interfaces;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

namespace Assets.Game.Scripts.SmartFoxService.Services
{
	internal class Service : ISmartFoxService
	{
		/// <summary>
		/// Root object of the injection context; PostConstruct parents the view under it and reads
		/// the Bootstrap component from it for the quit hook.
		/// </summary>
		[Inject(ContextKeys.CONTEXT_VIEW)] public GameObject ContextView { get; set; }
		[Inject] public IConfigLoaderService ConfigLoaderService { get; set; }
		[Inject] public ILoginService LoginService { get; set; }
		[Inject] public SmartFoxAdminMessageSignal SmartFoxAdminMessage { get; set; }
		[Inject] public SmartFoxConnectionLostSignal SmartFoxConnectionLost { get; set; }
		[Inject] public SmartFoxConnectionResultSignal SmartFoxConnectionResult { get; set; }
		[Inject] public SmartFoxExtensionResponseSignal SmartFoxExtensionResponse { get; set; }
		[Inject] public SmartFoxInvitationReplyErrorSignal SmartFoxInvitationReplyError { get; set; }
		[Inject] public SmartFoxInvitationReplySignal SmartFoxInvitationReply { get; set; }
		[Inject] public SmartFoxInvitationSignal SmartFoxInvitation { get; set; }
		[Inject] public SmartFoxLoginErrorSignal SmartFoxLoginError { get; set; }
		[Inject] public SmartFoxLoginResultSignal SmartFoxLoginResult { get; set; }
		[Inject] public SmartFoxLogoutResultSignal SmartFoxLogoutResult { get; set; }
		[Inject] public SmartFoxPingPongSignal SmartFoxPingPong { get; set; }
		[Inject] public SmartFoxPrivateMessageSignal SmartFoxPrivateMessage { get; set; }
		[Inject] public SmartFoxPublicMessageSignal SmartFoxPublicMessage { get; set; }
		[Inject] public SmartFoxRoomAddSignal SmartFoxRoomAdd { get; set; }
		[Inject] public SmartFoxRoomGroupSubscribeErrorSignal SmartFoxRoomGroupSubscribeError { get; set; }
		[Inject] public SmartFoxRoomGroupSubscribeSignal SmartFoxRoomGroupSubscribe { get; set; }
		[Inject] public SmartFoxRoomGroupUnsubscribeErrorSignal SmartFoxRoomGroupUnsubscribeError { get; set; }
		[Inject] public SmartFoxRoomGroupUnsubscribeSignal SmartFoxRoomGroupUnsubscribe { get; set; }
		[Inject] public SmartFoxRoomJoinErrorSignal SmartFoxRoomJoinError { get; set; }
		[Inject] public SmartFoxRoomJoinSignal SmartFoxRoomJoin { get; set; }
		[Inject] public SmartFoxRoomRemoveSignal SmartFoxRoomRemove { get; set; }
		[Inject] public SmartFoxRoomVariablesUpdateSignal SmartFoxRoomVariablesUpdate { get; set; }
		[Inject] public SmartFoxUserEnterRoomSignal SmartFoxUserEnterRoom { get; set; }
		[Inject] public SmartFoxUserExitRoomSignal SmartFoxUserExitRoom { get; set; }
		[Inject] public SmartFoxUserVariablesUpdateSignal SmartFoxUserVariablesUpdate { get; set; }
		[Inject] public IAnalyticsService AnalyticsService { get; set; }
		[Inject] public IAudioModel AudioModel { get; set; }

		/// <summary>
		/// Log enables the per-event warnings in the handlers. LogFull does that too and also
		/// attaches client log listeners, but only when Reset runs, so turning it on later adds no
		/// listeners until the next Reset.
		/// </summary>
		public bool Log { get; set; }
		public bool LogFull { get; set; }
		/// <summary>
		/// Replaced by every Reset, so a reference to the client kept elsewhere points at a
		/// discarded instance after a lost connection.
		/// </summary>
		public SmartFox Client { get; private set; }
		/// <summary>
		/// Set from the login event and cleared by Reset; the IsItMe overloads compare against it.
		/// </summary>
		public User Me { get; private set; }
		public UserSettingsHelper Settings { get; private set; }
		/// <summary>
		/// Payload object the server returned with the successful login event.
		/// </summary>
		public ISFSObject Data { get; private set; }
		public string Email { get; set; }

		/// <summary>
		/// Requests sent with IMMEDIATE while disconnected; drained in order once the connection
		/// event arrives.
		/// </summary>
		private Queue<IRequest> _immediateQueue = new Queue<IRequest>();
		/// <summary>
		/// Requests sent with AFTER_LOGIN while disconnected; drained in order after the login
		/// event. Reset clears neither queue, so parked requests carry over to the next client.
		/// </summary>
		private Queue<IRequest> _loginQueue = new Queue<IRequest>();

		private GameObject _view;
		/// <summary>
		/// Time.time when Connect started, used to report how long the connection attempt took.
		/// </summary>
		private float _connectionStartTime;

		public Service()
		{
			// The flags are set before Reset because Reset reads them to choose the client's Debug
			// setting and whether to attach log listeners.
			Log = false;
			LogFull = false;
			Reset();
		}

		[PostConstruct]
		public void PostConstruct()
		{
			// Creates a SmartFoxView object under the context view, keeping it in the same
			// hierarchy as the rest of the context.
			_view = new GameObject("SmartFoxView");
			_view.transform.SetParent(ContextView.transform, false);
			_view.AddComponent<SmartFoxView>();

			// Hooks application quit so the live connection is closed on exit.
			ContextView.GetComponent<Bootstrap>().OnApplicationQuited += OnApplicationQuited;
		}

		private void OnApplicationQuited()
		{
			// Unsubscribes first so the handler runs at most once per subscription.
			ContextView.GetComponent<Bootstrap>().OnApplicationQuited -= OnApplicationQuited;

			// Disconnects whichever client is current at quit time, since Reset may have replaced
			// the one that existed at subscription.
			Client.Disconnect();
		}

		public void Reset()
		{
			Me = null;
			Data = null;
			Settings = null;
			Email = null;

			// Client is null on the first call from the constructor, so teardown only happens on
			// later calls such as after a lost connection.
			if(Client != null)
			{
				if(Client.IsConnected)
				{
					Client.Disconnect();
				}

				// Detaches every handler and log listener from the old client so nothing it still
				// raises reaches this service after it is replaced.
				Client.RemoveAllEventListeners();
				Client.RemoveLogListener(LogLevel.ERROR, OnLog);
				Client.RemoveLogListener(LogLevel.WARN, OnLog);
				Client.RemoveLogListener(LogLevel.INFO, OnLog);
				Client.RemoveLogListener(LogLevel.DEBUG, OnLog);
			}

			// ThreadSafeMode makes the SmartFox client hold incoming events until its
			// ProcessEvents is called, so handlers run on the thread that makes that call instead
			// of the network thread.
			Client = new SmartFox(UseWebSocket.WS)
			{
				Debug = Log || LogFull,
				ThreadSafeMode = true
			};

			// Log listeners are attached only for LogFull; with Log alone the client has Debug on
			// but OnLog never gets events.
			if(LogFull)
			{
				Client.AddLogListener(LogLevel.ERROR, OnLog);
				Client.AddLogListener(LogLevel.WARN, OnLog);
				Client.AddLogListener(LogLevel.INFO, OnLog);
				Client.AddLogListener(LogLevel.DEBUG, OnLog);
			}

			// Registers one handler per server event; each handler reads the event's params and
			// forwards them through the matching signal.
			Client.AddEventListener(SFSEvent.CONNECTION, OnConnection);
			Client.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			Client.AddEventListener(SFSEvent.LOGIN, OnLogin);
			Client.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
			Client.AddEventListener(SFSEvent.LOGOUT, OnLogout);
			Client.AddEventListener(SFSEvent.PING_PONG, OnPingPong);

			Client.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariablesUpdate);
			Client.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			Client.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);

			Client.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
			Client.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
			Client.AddEventListener(SFSEvent.ROOM_ADD, OnRoomAdd);
			Client.AddEventListener(SFSEvent.ROOM_REMOVE, OnRoomRemove);
			Client.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, OnRoomGroupSubscribe);
			Client.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, OnRoomGroupSubscribeError);
			Client.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, OnRoomGroupUnsubscribe);
			Client.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, OnRoomGroupUnsubscribeError);
			Client.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);

			Client.AddEventListener(SFSEvent.INVITATION, OnInvitation);
			Client.AddEventListener(SFSEvent.INVITATION_REPLY, OnInvitationReply);
			Client.AddEventListener(SFSEvent.INVITATION_REPLY_ERROR, OnInvitationReplyError);

			Client.AddEventListener(SFSEvent.ADMIN_MESSAGE, OnAdminMessage);
			Client.AddEventListener(SFSEvent.PRIVATE_MESSAGE, OnPrivateMessage);
			Client.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);

			Client.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		}

		private void OnLog(BaseEvent e)
		{
			// Flags are rechecked on every event because they can be switched off after the
			// listeners were attached.
			if(!Log && !LogFull)
			{
				return;
			}

			// A missing or empty message is dropped rather than printed as a blank line.
			var message = e.Params.Contains("message") ? (string)e.Params["message"] : string.Empty;
			if(string.IsNullOrEmpty(message))
			{
				return;
			}

			Debug.Log("OnLog => " + message);
		}

		public void Connect()
		{
			// Ignores repeat calls while a connection is pending or open, so only one connection
			// attempt runs at a time.
			if(Client.IsConnecting || Client.IsConnected)
			{
				return;
			}

			// Stored so OnConnection can report elapsed seconds for this attempt.
			_connectionStartTime = Time.time;

			var host = ConfigLoaderService.Config.host;
			var port = ConfigLoaderService.Config.webSocketPort;

			if(Log || LogFull)
			{
				Debug.Log("SmartFox Connecting to => " + host + ":" + port + ", Zone:" + ConfigLoaderService.Config.zone);
			}

			// Host, port and zone all come from the loaded config; the call returns before the
			// connection result arrives as an event.
			Client.Connect(new ConfigData() { Debug = Log || LogFull, Host = host, Port = port, Zone = ConfigLoaderService.Config.zone });
		}

		public void Login()
		{
			// Extra login parameters for the server side, carrying the login type flags from the
			// login service alongside the password.
			var parameters = SFSObject.NewInstance();
			parameters.PutBool("isFacebook", LoginService.Info.IsFacebook);
			parameters.PutBool("isGuest", LoginService.Info.IsGuest);
			parameters.PutBool("skipPhp", LoginService.Info.SkipPHP);
			// A null or empty password is sent in the parameter object as an empty string.
			parameters.PutUtfString("password", string.IsNullOrEmpty(LoginService.Info.Password) ? string.Empty : LoginService.Info.Password);

			if(Log || LogFull)
				Debug.LogWarning("Trying to login SmartFox with: " + LoginService.Info.Id + ", " + ConfigLoaderService.Config.zone);

			var request = new LoginRequest(LoginService.Info.Id, LoginService.Info.Password, ConfigLoaderService.Config.zone, parameters);
            // Queued as IMMEDIATE, so calling Login before the connection is up sends it from
            // OnConnection once the connection event fires.
            Send(request, SmartFoxQueueType.IMMEDIATE);
		}

		public void Logout()
		{
			// Without a connection there is nothing to log out of, so listeners get a null result
			// right away instead of waiting for a server event.
			if(!Client.IsConnected)
			{
				SmartFoxLogoutResult.Dispatch(null);
				return;
			}

			if(Log || LogFull)
				Debug.LogWarning("Trying to logout from SmartFox");

			var request = new LogoutRequest();
			Send(request);
		}

		public void SaveSettings()
		{
			// Sends the current settings object; Settings is created only on login and cleared by
			// Reset.
			var request = new ExtensionRequest("$SUS", Settings.Data);
			Send(request);
		}

		public void RequestEmail()
		{
			// Sends an extension command with an empty parameter object.
			var request = new ExtensionRequest("$S", SFSObject.NewInstance());
			Send(request);
		}

		public bool IsItMe(User user)
		{
			// Checks run left to right and stop at the first match: the client's own flag,
			// reference equality with Me, then name, then id.
			return user.IsItMe || Me == user || IsItMe(user.Name) || IsItMe(user.Id);
		}

		public bool IsItMe(string name)
		{
			return Me.Name == name;
		}

		public bool IsItMe(int id)
		{
			return Me.Id == id;
		}

		public void PurchaseCompleted(string id, string transactionId, string receipt = null)
		{
			var parameters = SFSObject.NewInstance();
			parameters.PutUtfString("id", id);
			parameters.PutUtfString("tid", transactionId);
			// A null or empty receipt is sent as an empty string.
			parameters.PutUtfString("r", string.IsNullOrEmpty(receipt) ? string.Empty : receipt);

			var platform = string.Empty;
			// The platform value sent is "google" on every call.
			platform = "google";
			parameters.PutUtfString("p", platform);

			Send(new ExtensionRequest("$MBP", parameters));
		}

		private void OnConnection(BaseEvent e)
		{
			// The success flag from the event; true when the socket connected.
			var success = (bool)e.Params["success"];

			if(Log || LogFull)
				Debug.LogWarning("OnConnection: " + success + ", " + Client.ConnectionMode);

			// Elapsed time in seconds, e.g. a Connect at Time.time 12.5 and this event at 13.1
			// report 0.6.
			SmartFoxConnectionResult.Dispatch(success, (Time.time - _connectionStartTime), e);

            // Drained requests reach Send with the default queue type, so they are not queued
            // again; if the client is not connected at this point they are discarded.
            while(_immediateQueue.Count > 0)
            {
                Send(_immediateQueue.Dequeue());
            }
		}

		private void OnConnectionLost(BaseEvent e)
		{
			var reason = (string)e.Params["reason"];

			if(Log || LogFull)
				Debug.LogWarning("OnConnectionLost: " + reason);

			// Reset runs before the dispatch so listeners already see cleared session values and a
			// fresh, unconnected client.
			Reset();

			SmartFoxConnectionLost.Dispatch(reason, e);
		}

		private void OnLogin(BaseEvent e)
		{
			Me = (User)e.Params["user"];
			// Settings wraps the logged-in user, so it exists only between login and the next
			// Reset.
			Settings = new UserSettingsHelper(Me);
			Data = (ISFSObject)e.Params["data"];

            // Any non-zero sound setting turns master volume fully on, e.g. 3 gives 1, and 0 gives
            // 0.
            AudioModel.MasterVolume = Settings.Sound == 0 ? 0 : 1;

			if(Log || LogFull)
				Debug.LogWarning("OnLogin: " + UserHelper.ScreenName(Me));

			// Listeners get the login result before the deferred requests are sent.
			SmartFoxLoginResult.Dispatch(Me, Data, e);

			// Sends requests that were queued with AFTER_LOGIN while disconnected, in the order
			// they were queued.
			while(_loginQueue.Count > 0)
			{
				Send(_loginQueue.Dequeue());
			}
		}

		private void OnLoginError(BaseEvent e)
		{
			var errorCode = (short)e.Params["errorCode"];
			var errorMessage = (string)e.Params["errorMessage"];

			// Every login failure is reported to analytics with its code and message before the
			// signal fires.
			AnalyticsService.Router.LogCustom("SmartFoxLogin", new Dictionary<string, object>{ { "code", errorCode }, { "message", errorMessage } });

			if(Log || LogFull)
				Debug.LogWarning("OnLoginError: " + errorCode + ", " + errorMessage);

			SmartFoxLoginError.Dispatch(errorCode, errorMessage, e);
		}

		private void OnLogout(BaseEvent e)
		{
			if(Log || LogFull)
				Debug.LogWarning("OnLogout");

			SmartFoxLogoutResult.Dispatch(e);
		}

		private void OnPingPong(BaseEvent e)
		{
			// Lag value the client reports with each ping-pong event.
			var lagValue = (int)e.Params["lagValue"];

			if(Log || LogFull)
				Debug.LogWarning("OnPingPong: " + lagValue);

			SmartFoxPingPong.Dispatch(lagValue, e);
		}

		private void OnUserVariablesUpdate(BaseEvent e)
		{
			var user = (User)e.Params["user"];
			var changedVars = (ArrayList)e.Params["changedVars"];

			// An empty change list produces no dispatch; it also keeps the trailing-comma trim
			// below from running on an empty string.
			if(changedVars.Count == 0)
			{
				return;
			}

			var keys = string.Empty;
			var result = new List<string>();
			foreach(string variable in changedVars)
			{
				// Builds the comma list only for the log line; result keeps the names for the
				// signal.
				keys += variable + ",";
				result.Add(variable);
			}
			// Drops the trailing comma, e.g. changes "hp" and "xp" give "hp,xp," trimmed to
			// "hp,xp".
			keys = keys.Substring(0, keys.Length - 1);

			if(Log || LogFull)
				Debug.LogWarning("OnUserVariablesUpdate: " + UserHelper.ScreenName(user) + ", keys:" + keys);

			SmartFoxUserVariablesUpdate.Dispatch(user, result.ToArray(), e);
		}

		private void OnUserEnterRoom(BaseEvent e)
		{
			var room = (Room)e.Params["room"];
			var user = (User)e.Params["user"];

			if(Log || LogFull)
				Debug.LogWarning("OnUserEnterRoom: user:" + UserHelper.ScreenName(user) + ", room:" + room.Name);

			SmartFoxUserEnterRoom.Dispatch(room, user, e);
		}

		private void OnUserExitRoom(BaseEvent e)
		{
			var room = (Room)e.Params["room"];
			var user = (User)e.Params["user"];

			if(Log || LogFull)
				Debug.LogWarning("OnUserExitRoom: user:" + UserHelper.ScreenName(user) + ", room:" + room.Name);

			SmartFoxUserExitRoom.Dispatch(room, user, e);
		}

		private void OnRoomJoin(BaseEvent e)
		{
			var room = (Room)e.Params["room"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomJoin: " + room.Name);

			SmartFoxRoomJoin.Dispatch(room, e);
		}

		private void OnRoomJoinError(BaseEvent e)
		{
			var errorCode = (short)e.Params["errorCode"];
			var errorMessage = (string)e.Params["errorMessage"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomJoinError: " + errorCode + ", " + errorMessage);

			SmartFoxRoomJoinError.Dispatch(errorCode, errorMessage, e);
		}

		private void OnRoomAdd(BaseEvent e)
		{
			var room = (Room)e.Params["room"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomAdd: " + room.Name);

			SmartFoxRoomAdd.Dispatch(room, e);
		}

		private void OnRoomRemove(BaseEvent e)
		{
			var room = (Room)e.Params["room"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomRemove: " + room.Name);

			SmartFoxRoomRemove.Dispatch(room, e);
		}

		private void OnRoomGroupSubscribe(BaseEvent e)
		{
			var groupId = (string)e.Params["groupId"];
			// The list of rooms added by the subscription is handed to listeners as an array.
			var newRooms = (List<Room>)e.Params["newRooms"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomGroupSubscribe: " + groupId + ", " + newRooms.Count);

			SmartFoxRoomGroupSubscribe.Dispatch(groupId, newRooms.ToArray(), e);
		}

		private void OnRoomGroupSubscribeError(BaseEvent e)
		{
			var errorCode = (short)e.Params["errorCode"];
			var errorMessage = (string)e.Params["errorMessage"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomGroupSubscribeError: " + errorCode + ", " + errorMessage);

			SmartFoxRoomGroupSubscribeError.Dispatch(errorCode, errorMessage, e);
		}

		private void OnRoomGroupUnsubscribe(BaseEvent e)
		{
			var groupId = (string)e.Params["groupId"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomGroupUnsubscribe: " + groupId);

			SmartFoxRoomGroupUnsubscribe.Dispatch(groupId, e);
		}

		private void OnRoomGroupUnsubscribeError(BaseEvent e)
		{
			var errorCode = (short)e.Params["errorCode"];
			var errorMessage = (string)e.Params["errorMessage"];

			if(Log || LogFull)
				Debug.LogWarning("OnRoomGroupUnsubscribeError: " + errorCode + ", " + errorMessage);

			SmartFoxRoomGroupUnsubscribeError.Dispatch(errorCode, errorMessage, e);
		}

		private void OnRoomVariablesUpdate(BaseEvent e)
		{
			var room = (Room)e.Params["room"];
			var changedVars = (ArrayList)e.Params["changedVars"];

			// As with user variables, an empty change list produces no dispatch.
			if(changedVars.Count == 0)
			{
				return;
			}

			var result = new List<string>();
			foreach(string variable in changedVars)
			{
				result.Add(variable);

				// Variable values are read and formatted only when logging is on; the signal
				// carries names only.
				if(Log || LogFull)
				{
                    var value = string.Empty;
                    var roomVariable = room.GetVariable(variable);
                    if(roomVariable != null)
                    {
                        // Formats the value by its declared type; a missing variable or a type not
                        // listed leaves the value empty in the log line.
                        switch(roomVariable.Type)
                        {
                            case VariableType.NULL:
                                value = "null";
                                break;
                            case VariableType.BOOL:
                                value = roomVariable.GetBoolValue().ToString();
                                break;
                            case VariableType.INT:
                                value = roomVariable.GetIntValue().ToString();
                                break;
                            case VariableType.DOUBLE:
                                value = roomVariable.GetDoubleValue().ToString();
                                break;
                            case VariableType.STRING:
                                value = roomVariable.GetStringValue();
                                break;
                            case VariableType.OBJECT:
                                value = roomVariable.GetSFSObjectValue().GetDump();
                                break;
                            case VariableType.ARRAY:
                                value = roomVariable.GetSFSArrayValue().GetDump();
                                break;
                        }
                    }

                    Debug.LogWarning("OnRoomVariablesUpdate: " + room.Name + " => " + variable + ": " + value);
                }
			}

			SmartFoxRoomVariablesUpdate.Dispatch(room, result.ToArray(), e);
		}

		private void OnInvitation(BaseEvent e)
		{
			var invitation = (Invitation)e.Params["invitation"];

			if(Log || LogFull)
				Debug.LogWarning("OnInvitation: " + UserHelper.ScreenName(invitation.Inviter));

			SmartFoxInvitation.Dispatch(invitation, e);
		}

		private void OnInvitationReply(BaseEvent e)
		{
			var invitee = (User)e.Params["invitee"];
			var reply = (int)e.Params["reply"];
			var data = (ISFSObject)e.Params["data"];

			if(Log || LogFull)
				Debug.LogWarning("OnInvitationReply: " + UserHelper.ScreenName(invitee));

			SmartFoxInvitationReply.Dispatch(invitee, reply, data, e);
		}

		private void OnInvitationReplyError(BaseEvent e)
		{
			var errorCode = (short)e.Params["errorCode"];
			var errorMessage = (string)e.Params["errorMessage"];

			if(Log || LogFull)
				Debug.LogWarning("OnInvitationReplyError: " + errorCode + ", " + errorMessage);

			SmartFoxInvitationReplyError.Dispatch(errorCode, errorMessage, e);
		}

		private void OnAdminMessage(BaseEvent e)
		{
			var sender = (User)e.Params["sender"];
			var message = (string)e.Params["message"];
			var data = (ISFSObject)e.Params["data"];

			if(Log || LogFull)
				Debug.LogWarning("OnAdminMessage: " + UserHelper.ScreenName(sender) + ", " + message);

			SmartFoxAdminMessage.Dispatch(sender, message, data, e);
		}

		private void OnPrivateMessage(BaseEvent e)
		{
			var sender = (User)e.Params["sender"];
			var message = (string)e.Params["message"];
			var data = (ISFSObject)e.Params["data"];

			if(Log || LogFull)
				Debug.LogWarning("OnPrivateMessage: " + UserHelper.ScreenName(sender) + ", " + message);

			SmartFoxPrivateMessage.Dispatch(sender, message, data, e);
		}

		private void OnPublicMessage(BaseEvent e)
		{
			var room = (Room)e.Params["room"];
			var sender = (User)e.Params["sender"];
			var message = (string)e.Params["message"];
			var data = (ISFSObject)e.Params["data"];

			// A sender that is null or has no name is replaced with the logged-in user, so
			// listeners receive Me in that case.
			if(sender == null || sender.Name == null)
				sender = Me;

			if(Log || LogFull)
				Debug.LogWarning("OnPublicMessage: " + room.Name + ", " + UserHelper.ScreenName(sender) + ", " + message);

			SmartFoxPublicMessage.Dispatch(room, sender, message, e);
		}

		private void OnExtensionResponse(BaseEvent e)
		{
			var cmd = (string)e.Params["cmd"];
			var parameters = (ISFSObject)e.Params["params"];

			// A missing params object becomes an empty one, so the dump call and listeners receive
			// an object instead of null.
			if(parameters == null)
				parameters = SFSObject.NewInstance();

			if(Log || LogFull)
				Debug.LogWarning("OnExtensionResponse: " + cmd + ", " + parameters.GetDump());

			SmartFoxExtensionResponse.Dispatch(cmd, parameters, e);
		}

		public void Send(IRequest request, SmartFoxQueueType queue = SmartFoxQueueType.NONE)
		{
			// Sends immediately only when a client exists and is connected; otherwise the queue
			// type decides what happens.
			if(Client != null && Client.IsConnected)
			{
				Client.Send(request);
			}
			else
			{
				Debug.LogErrorFormat("Queued: {0}", queue);
				// IMMEDIATE and AFTER_LOGIN park the request for the matching drain; NONE keeps
				// nothing, so that request is not sent.
				switch(queue)
				{
					case SmartFoxQueueType.IMMEDIATE:
						_immediateQueue.Enqueue(request);
						break;
					case SmartFoxQueueType.AFTER_LOGIN:
						_loginQueue.Enqueue(request);
						break;
				}
			}
		}
	}

}
