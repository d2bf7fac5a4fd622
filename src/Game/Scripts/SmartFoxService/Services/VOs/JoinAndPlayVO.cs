/*
 * Carries a room name, optional settings object and play-now flag; ToString shows only whether
 * Settings is set.
 */
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class JoinAndPlayVO
    {
        public string RoomName = string.Empty;
        public ISFSObject Settings;
        public bool PlayNow;

        public override string ToString()
        {
            return "JoinAndPlayVO { RoomName: " + RoomName + ", PlayNow: " + PlayNow + ", Settings: " + (Settings != null) + " }";
        }
    }

}
