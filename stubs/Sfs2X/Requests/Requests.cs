// Stand-in for the SmartFox client's requests: each one is the message it puts on the wire (see Sfs2X.Protocol.Codec).
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    public abstract class BaseRequest : IRequest
    {
        internal readonly SFSObject Message = new SFSObject();

        internal BaseRequest(string name)
        {
            Message.PutUtfString("c", name);
        }
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) : base("login")
        {
            Message.PutUtfString("un", userName);
            Message.PutUtfString("pw", password);
            Message.PutUtfString("zn", zoneName);
            Message.PutSFSObject("p", parameters ?? new SFSObject());
        }
    }

    public class LogoutRequest : BaseRequest
    {
        public LogoutRequest() : base("logout")
        {
        }
    }

    public class JoinRoomRequest : BaseRequest
    {
        /// <summary>
        /// The password is ignored and every id is sent as its ToString() text under "rn", whereas
        /// the real client sends the password and accepts a Room, a name or a numeric id.
        /// </summary>
        public JoinRoomRequest(object id, string password) : base("join")
        {
            Message.PutUtfString("rn", id.ToString());
        }
    }

    public class LeaveRoomRequest : BaseRequest
    {
        public LeaveRoomRequest(Room room) : base("leave")
        {
            Message.PutInt("ri", room.Id);
        }
    }

    public class SubscribeRoomGroupRequest : BaseRequest
    {
        public SubscribeRoomGroupRequest(string groupId) : base("sub")
        {
            Message.PutUtfString("g", groupId);
        }
    }

    public class UnsubscribeRoomGroupRequest : BaseRequest
    {
        public UnsubscribeRoomGroupRequest(string groupId) : base("unsub")
        {
            Message.PutUtfString("g", groupId);
        }
    }

    public class PublicMessageRequest : BaseRequest
    {
        /// <summary>
        /// A null room throws NullReferenceException in this stub, whereas the real client falls
        /// back to the last joined room.
        /// </summary>
        public PublicMessageRequest(string message, ISFSObject parameters, Room room) : base("pub")
        {
            Message.PutUtfString("m", message);
            Message.PutSFSObject("p", parameters ?? new SFSObject());
            Message.PutInt("ri", room.Id);
        }
    }

    public class PrivateMessageRequest : BaseRequest
    {
        public PrivateMessageRequest(string message, int recipientId, ISFSObject parameters) : base("priv")
        {
            Message.PutUtfString("m", message);
            Message.PutInt("ui", recipientId);
            Message.PutSFSObject("p", parameters ?? new SFSObject());
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string cmd, ISFSObject parameters) : this(cmd, parameters, null)
        {
        }

        public ExtensionRequest(string cmd, ISFSObject parameters, Room room) : base("ext")
        {
            Message.PutUtfString("cmd", cmd);
            Message.PutSFSObject("p", parameters ?? new SFSObject());
            if (room != null) Message.PutInt("ri", room.Id);
        }
    }
}
