/*
 * Serializable credential record used as the login request and as the JSON saved by the Galberel
 * save command.
 */
using System;

namespace Assets.Game.Scripts.LoginService.Services.VOs
{
    [Serializable]
    internal class GalberelLoginRequestVO
    {
        public string Id;
        public string Username;
        public string Password;

        /// <summary>
        /// Joins the fields with colons: Id "7", Username "a", Password "b" gives "7:a:b".
        /// </summary>
        public override string ToString()
        {
            return Id + ":" + Username + ":" + Password;
        }
    }
}
