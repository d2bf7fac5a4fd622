/*
 * JsonUtility target for the login reply, so field names must match the reply's keys.
 */
using System;

namespace Assets.Game.Scripts.LoginService.Services.VOs
{
    [Serializable]
    internal class GalberelLoginResultVO
    {
        public bool success;
        public int galberelId;
        public string stmtData;
        public string message;
    }
}
