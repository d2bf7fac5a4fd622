/*
 * Login state carried by LoginResultSignal and kept by the login service.
 */
using System;
using Assets.Game.Scripts.LoginService.Services.Enums;

namespace Assets.Game.Scripts.LoginService.Services.VOs
{
    [Serializable]
    internal class LoginInfoVO
    {
        public LoginType Type;
        public string Id;
        public string Username;
        /// <summary>
        /// Password holds "abc" unless it is set.
        /// </summary>
        public string Password = "abc";
        public bool IsFacebook;
        public bool IsGuest;
        public bool SkipPHP;

        public override string ToString()
        {
            // Shows only Type and Id, for example "{ GUEST, 42 }".
            return string.Concat("{ ", Type, ", ", Id, " }");
        }
    }
}
