/*
 * JsonUtility shape holding a success flag and a nickname.
 */
using System;

namespace Assets.Game.Scripts.LoginService.Services.VOs
{
    [Serializable]
    internal class GuestLoginResultVO
    {
        public bool success;
        public string nickname;
    }
}
