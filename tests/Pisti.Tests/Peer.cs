using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Pisti.Tests
{
    // The other user of a job: a bare SmartFox client on the same stand-in, logged in as a member.
    // Its events are kept in order and pumped by Play.Until.
    public sealed class Peer
    {
        public readonly SmartFox Client = new SmartFox(UseWebSocket.WS) { ThreadSafeMode = true };
        public readonly List<BaseEvent> Events = new List<BaseEvent>();

        public Peer(Play play, string name)
        {
            foreach (var type in new[] { SFSEvent.CONNECTION, SFSEvent.LOGIN, SFSEvent.LOGIN_ERROR, SFSEvent.ROOM_JOIN, SFSEvent.ROOM_JOIN_ERROR,
                SFSEvent.ROOM_GROUP_SUBSCRIBE, SFSEvent.EXTENSION_RESPONSE, SFSEvent.PUBLIC_MESSAGE, SFSEvent.PRIVATE_MESSAGE,
                SFSEvent.INVITATION, SFSEvent.INVITATION_REPLY, SFSEvent.USER_VARIABLES_UPDATE, SFSEvent.ROOM_VARIABLES_UPDATE, SFSEvent.CONNECTION_LOST })
                Client.AddEventListener(type, Events.Add);
            play.Peers.Add(this);
            Client.Connect(new ConfigData { Host = "127.0.0.1", Port = play.Port, Zone = "Pisti" });
            play.Until(() => Client.IsConnected);
            Client.Send(new LoginRequest(name, "secret", "Pisti", new SFSObject()));
            // A refused login (LOGIN_ERROR) leaves MySelf null.
            play.Until(() => Client.MySelf != null || Events.Any(e => e.Type == SFSEvent.LOGIN_ERROR));
        }

        // The parameters of the last extension response with this command, or null.
        public ISFSObject Last(string cmd) => Events.Where(e => e.Type == SFSEvent.EXTENSION_RESPONSE && (string)e.Params["cmd"] == cmd)
            .Select(e => (ISFSObject)e.Params["params"]).LastOrDefault();

        public void Join(string room, Play play)
        {
            Client.Send(new SubscribeRoomGroupRequest(room));
            Client.Send(new JoinRoomRequest(room, null));
            play.Until(() => Client.GetRoomByName(room) != null && Client.JoinedRooms.Contains(Client.GetRoomByName(room)));
        }

        public void Send(string cmd, ISFSObject parameters = null, Room room = null) => Client.Send(new ExtensionRequest(cmd, parameters ?? new SFSObject(), room));

        // The game Room it is in, or null.
        public Room Table => Client.JoinedRooms.FirstOrDefault(r => r.IsGame);
    }
}
