// Stand-in for the SmartFox client's Room: a room the server announced, its variables and, once joined, its users.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface Room
    {
        int Id { get; }
        string Name { get; }
        bool IsGame { get; }
        int MaxUsers { get; }
        // Players only (no spectators).
        int UserCount { get; }
        List<User> UserList { get; }
        RoomVariable GetVariable(string name);
        List<RoomVariable> GetVariables();
    }

    internal class SFSRoom : Room
    {
        private readonly Dictionary<string, RoomVariable> _variables = new Dictionary<string, RoomVariable>();
        internal readonly List<SFSUser> Users = new List<SFSUser>();
        internal bool IsJoined;
        internal int Count;

        public SFSRoom(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
        public string Name { get; internal set; }
        public string GroupId { get; internal set; }
        public bool IsGame { get; internal set; }
        public int MaxUsers { get; internal set; }

        public int UserCount
        {
            get
            {
                if (!IsJoined) return Count;
                var players = 0;
                foreach (var user in Users)
                    if (user.IsPlayerInRoom(this)) players++;
                return players;
            }
        }

        public List<User> UserList { get { return new List<User>(Users); } }

        public RoomVariable GetVariable(string name) { return _variables.TryGetValue(name, out var v) ? v : null; }
        public List<RoomVariable> GetVariables() { return new List<RoomVariable>(_variables.Values); }

        // Sets the variables sent by the server and returns their names.
        internal List<string> SetVariables(ISFSObject vars)
        {
            var names = new List<string>(vars.GetKeys());
            foreach (var name in names)
                _variables[name] = new SFSRoomVariable(name, ((SFSObject)vars).Values[name]);
            return names;
        }
    }
}
