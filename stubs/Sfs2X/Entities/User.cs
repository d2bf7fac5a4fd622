// Stand-in for the SmartFox client's User/SFSUser: a user the server announced, its variables and the rooms it is in.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        int PrivilegeId { get; set; }
        bool IsItMe { get; }
        // Spectator in the room this user entered last.
        bool IsSpectator { get; }
        bool IsPlayerInRoom(Room room);
        bool IsJoinedInRoom(Room room);
        UserVariable GetVariable(string name);
    }

    public class SFSUser : User
    {
        private readonly Dictionary<string, UserVariable> _variables = new Dictionary<string, UserVariable>();
        // Room -> spectator in it.
        internal readonly Dictionary<Room, bool> Rooms = new Dictionary<Room, bool>();

        public SFSUser(int id, string name, bool isItMe)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int PrivilegeId { get; set; }
        public bool IsItMe { get; internal set; }
        public bool IsSpectator { get; private set; }

        public bool IsPlayerInRoom(Room room) { return Rooms.TryGetValue(room, out var spectator) && !spectator; }
        public bool IsJoinedInRoom(Room room) { return Rooms.ContainsKey(room); }

        public UserVariable GetVariable(string name) { return _variables.TryGetValue(name, out var v) ? v : null; }

        public void SetVariable(UserVariable variable) { _variables[variable.Name] = variable; }

        internal void SetSpectator(Room room, bool spectator)
        {
            Rooms[room] = spectator;
            IsSpectator = spectator;
        }

        // Sets the variables sent by the server and returns their names.
        internal List<string> SetVariables(ISFSObject vars)
        {
            var names = new List<string>(vars.GetKeys());
            foreach (var name in names)
            {
                var value = ((SFSObject)vars).Values[name];
                SetVariable(new SFSUserVariable(name, value, BaseVariable.TypeOf(value)));
            }
            return names;
        }
    }
}
