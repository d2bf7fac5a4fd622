/*
 * Decides moderation rights from a user's PrivilegeId by lookups in fixed id lists. Id 3 is root
 * and ids 4 to 8 are operators. Every Can check requires IsOP plus membership in its own list.
 */
using Sfs2X.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Scripts.SmartFoxService.Services.Helpers {

    internal static class PrivilegeCapabilities {

        private static List<int> _privilegeIdRoots = new List<int> {
            3
        };
        private static List<int> _privilegeIdOPs = new List<int> {
            4, 5, 6, 7, 8
        };
        private static List<int> _privilegeIdMute = new List<int> {
            3, 4, 5, 6, 7, 8
        };
        private static List<int> _privilegeIdKick = new List<int> {
            3, 4, 5, 6, 7, 8
        };
        private static List<int> _privilegeIdBan = new List<int> {
            3, 4, 5, 6, 7, 8
        };
        private static List<int> _privilegeIdSetChip = new List<int> {
            3, 5, 6, 7, 8
        };
        private static List<int> _privilegeIdAddChip = new List<int> {
            8
        };

        public static bool IsRoot(this User user) {
            return _privilegeIdRoots.IndexOf(user.PrivilegeId) > -1;
        }

        /// <summary>
        /// Maps id 4 to 1 up through id 8 to 5; root (3) and all lower ids give 0.
        /// </summary>
        public static int OPLevel(this User user) {
            return Mathf.Max(0, user.PrivilegeId - 3);
        }

        public static bool IsOP(this User user) {
            return user.IsRoot() || _privilegeIdOPs.IndexOf(user.PrivilegeId) > -1;
        }

        /// <summary>
        /// The mute, kick and ban lists match the root-plus-operator set, so these three checks
        /// agree with IsOP. The set-chip list leaves out id 4, and add-chip allows only id 8.
        /// </summary>
        public static bool CanMute(this User user) {
            return user.IsOP() && _privilegeIdMute.IndexOf(user.PrivilegeId) > -1;
        }

        public static bool CanKick(this User user) {
            return user.IsOP() && _privilegeIdKick.IndexOf(user.PrivilegeId) > -1;
        }

        public static bool CanBan(this User user) {
            return user.IsOP() && _privilegeIdBan.IndexOf(user.PrivilegeId) > -1;
        }

        public static bool CanSetChip(this User user) {
            return user.IsOP() && _privilegeIdSetChip.IndexOf(user.PrivilegeId) > -1;
        }

        public static bool CanAddChip(this User user) {
            return user.IsOP() && _privilegeIdAddChip.IndexOf(user.PrivilegeId) > -1;
        }

        /// <summary>
        /// A root target can never be modified, and a root user can modify anyone else. Otherwise
        /// the target's level must be strictly lower: id 6 (level 3) over id 5 (level 2) is true,
        /// while equal levels, such as two ordinary users at 0, give false.
        /// </summary>
        public static bool CanModifyUser(this User user, User target) {
            if (target.IsRoot()) return false;
            return user.IsRoot() || target.OPLevel() < user.OPLevel();
        }

    }

}
