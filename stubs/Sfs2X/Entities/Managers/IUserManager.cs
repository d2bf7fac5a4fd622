// Stand-in for the SmartFox client's user manager: the users sharing a joined room with this client, and itself.
using System.Collections.Generic;

namespace Sfs2X.Entities.Managers
{
    public interface IUserManager
    {
        User GetUserByName(string name);
    }

    internal class SFSUserManager : IUserManager
    {
        internal readonly Dictionary<int, SFSUser> Users = new Dictionary<int, SFSUser>();

        public User GetUserByName(string name)
        {
            foreach (var user in Users.Values)
                if (user.Name == name) return user;
            return null;
        }
    }
}
