// Stand-in for the SmartFox client's invitation: who invites, with what parameters, and how long the answer may take.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Invitation
{
    public enum InvitationReply
    {
        ACCEPT = 0,
        REFUSE = 1
    }

    public class Invitation
    {
        internal int Id;

        public User Inviter { get; internal set; }
        public ISFSObject Params { get; internal set; }
        public int SecondsForAnswer { get; internal set; }
    }
}
