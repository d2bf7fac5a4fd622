// Stand-in for the SmartFox client's invitation requests (see Sfs2X.Protocol.Codec for the messages).
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;

namespace Sfs2X.Requests.Game
{
    public class InviteUsersRequest : BaseRequest
    {
        // invitedUsers holds Users or user ids.
        public InviteUsersRequest(List<object> invitedUsers, int secondsForAnswer, ISFSObject parameters) : base("inv")
        {
            var ids = new List<int>();
            foreach (var invited in invitedUsers)
                ids.Add(invited is User user ? user.Id : (int)invited);
            Message.PutIntArray("uis", ids.ToArray());
            Message.PutInt("t", secondsForAnswer);
            Message.PutSFSObject("p", parameters ?? new SFSObject());
        }
    }

    public class InvitationReplyRequest : BaseRequest
    {
        public InvitationReplyRequest(Invitation invitation, InvitationReply reply, ISFSObject parameters) : base("invr")
        {
            Message.PutInt("ii", invitation.Id);
            Message.PutInt("r", (int)reply);
            Message.PutSFSObject("p", parameters ?? new SFSObject());
        }
    }
}
