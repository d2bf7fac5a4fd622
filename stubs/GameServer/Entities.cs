// The game server stand-in's users and rooms (in memory).
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public class ZoneUser
    {
        internal Session Session;

        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public int PrivilegeId { get; set; }
        // The user variables (SERVER.md §4.2-4.3); change them through Zone.SetUserVariables.
        public SFSObject Variables { get; internal set; }
        public List<ZoneRoom> Rooms { get; } = new List<ZoneRoom>();
        public HashSet<string> Groups { get; } = new HashSet<string>();
        // When the user last sent the keep-alive "$CT".
        public DateTime LastKeepAlive { get; internal set; }
    }

    public class ZoneRoom
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public string GroupId { get; internal set; }
        public bool IsGame { get; internal set; }
        public int MaxUsers { get; internal set; }
        // The room variables; change them through Zone.SetRoomVariables.
        public SFSObject Variables { get; } = new SFSObject();
        public List<ZoneUser> Users { get; } = new List<ZoneUser>();
        public HashSet<ZoneUser> Spectators { get; } = new HashSet<ZoneUser>();

        public int PlayerCount { get { return Users.Count - Spectators.Count; } }
    }
}
