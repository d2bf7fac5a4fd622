/*
 * Serializable connection and login settings that JsonUtility fills from the config JSON by
 * matching the public field names.
 */
namespace Assets.Game.Scripts.ConfigLoaderService.Services.VOs
{
    using Assets.Game.Scripts.Signals;
    using Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api;
    using Facebook.Unity;
    using System;
    using UnityEngine;

    [Serializable]
    class ConfigVO
    {
        #region Properties

        /// <summary>
        /// Field names, including their mixed casing, must match the JSON keys exactly for
        /// JsonUtility to fill them.
        /// </summary>
        public bool isWeb;
        public string IP = string.Empty;
        public string host = "test.cardgame.example";
        public int port = 9933;
        public int webSocketPort = 8888;
        public string zone = string.Empty;
        public string galberel_login_param = string.Empty;
        public string root_path = string.Empty;
        public string facebook_login_url = "http://test.cardgame.example/pisti/php/login.php";
        public string galberel_login_url = "http://test.cardgame.example/create_or_update_user/galberel_user.php";
        public string guest_login_url = "http://test.cardgame.example/create_or_update_user/guest_user.php";

        #endregion

        #region Exposed Functions

        /// <summary>
        /// Joins host, port and zone, so host "h", port 9933 and zone "z" give "h:9933/z". IP and
        /// the URLs are left out.
        /// </summary>
        public override string ToString()
        {
            return host + ":" + port + "/" + zone;
        }

        #endregion
    }
}
