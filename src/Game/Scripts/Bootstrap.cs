using System;
using Assets.Game.Scripts.ConfigLoaderService.Services.VOs;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts
{
    /// <summary>
    /// Context view on the scene's root object: starts the game's context and holds the settings
    /// the services read from it.
    /// </summary>
    internal class Bootstrap : ContextView
    {
        public event Action OnApplicationQuited;

        public Image ShadowImage;

        public string ConfigURL;
        public bool UseCachedConfigWhenFailedToLoad;
        public ConfigVO CachedConfig;
        public bool UseCustomConfig;
        public ConfigVO CustomConfig;

        public bool UseCustomLogin;
        public LoginInfoVO CustomLoginInfo;

        [UsedImplicitly]
        private void Awake()
        {
            context = new Context(this);
        }

        [UsedImplicitly]
        private void OnApplicationQuit()
        {
            if (OnApplicationQuited != null)
            {
                OnApplicationQuited();
            }
        }
    }
}
