// Stand-in for the SmartFox client's events: a type name and a non-generic table of parameters.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent e);

    /// <summary>
    /// This stub keeps only a type and parameters; SmartFox's BaseEvent also carries a Target, the
    /// object that dispatched the event, which this stub does not have.
    /// </summary>
    public class BaseEvent
    {
        internal BaseEvent(string type, Hashtable parameters)
        {
            Type = type;
            Params = parameters;
        }

        public string Type { get; private set; }
        public IDictionary Params { get; private set; }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_ADD = "roomAdd";
        public const string ROOM_REMOVE = "roomRemove";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_ENTER_ROOM = "userEnterRoom";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe";
        public const string ROOM_GROUP_SUBSCRIBE_ERROR = "roomGroupSubscribeError";
        public const string ROOM_GROUP_UNSUBSCRIBE = "roomGroupUnsubscribe";
        public const string ROOM_GROUP_UNSUBSCRIBE_ERROR = "roomGroupUnsubscribeError";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PUBLIC_MESSAGE = "publicMessage";
        public const string PRIVATE_MESSAGE = "privateMessage";
        public const string ADMIN_MESSAGE = "adminMessage";
        public const string INVITATION = "invitation";
        public const string INVITATION_REPLY = "invitationReply";
        public const string INVITATION_REPLY_ERROR = "invitationReplyError";
        public const string PING_PONG = "pingPong";

        internal SFSEvent(string type, Hashtable parameters) : base(type, parameters)
        {
        }
    }
}
