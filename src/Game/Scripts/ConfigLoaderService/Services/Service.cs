/*
 * Loads the game configuration JSON and keeps the copy from the default URL. The default URL, the
 * custom and cached configs, and their switches are read from the Bootstrap component on the
 * context view each time they are needed. Load returns a promise: it resolves at once with the
 * custom config when that is enabled. Otherwise a coroutine either reuses the stored config or
 * downloads and parses the JSON, falling back to the cached config or reporting a failure. Only
 * results for the default URL replace the stored Config.
 */
namespace Assets.Game.Scripts.ConfigLoaderService.Services
{
    using Assets.Core.RoutineRunnerService.Interfaces;
    using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
    using Assets.Game.Scripts.ConfigLoaderService.Services.VOs;
    using Assets.StrangeIoC.scripts.strange.extensions.context.api;
    using Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
    using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
    using System;
    using System.Collections;
    using UnityEngine;

    class Service : IConfigLoaderService
    {
        #region Properties

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView { get; set; }
        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }
        /// <summary>
        /// Config is null until the custom config or a load of the default URL sets it.
        /// </summary>
        public ConfigVO Config { get { return _config; } }
        private ConfigVO _config;

        #endregion

        #region Exposed Functions

        public string GetURL()
        {
            return ContextView.GetComponent<Bootstrap>().ConfigURL;
        }

        public bool IsCachedConfigEnabled()
        {
            return ContextView.GetComponent<Bootstrap>().UseCachedConfigWhenFailedToLoad;
        }

        public ConfigVO GetCachedConfig()
        {
            return ContextView.GetComponent<Bootstrap>().CachedConfig;
        }

        public bool IsCustomConfigEnabled()
        {
            return ContextView.GetComponent<Bootstrap>().UseCustomConfig;
        }

        public ConfigVO GetCustomConfig()
        {
            return ContextView.GetComponent<Bootstrap>().CustomConfig;
        }

        public IPromise<ConfigVO> Load(bool force)
        {
            return Load(GetURL(), force);
        }

        public IPromise<ConfigVO> Load()
        {
            return Load(GetURL());
        }

        public IPromise<ConfigVO> Load(string url, bool force = false)
        {
            // A null or empty URL means the default one.
            if (string.IsNullOrEmpty(url))
            {
                url = GetURL();
            }
            Promise<ConfigVO> promise = new Promise<ConfigVO>();
            if (IsCustomConfigEnabled())
            {
                // The custom config wins over any URL, and it becomes the stored Config even when
                // another URL was requested.
                _config = GetCustomConfig();
                promise.Dispatch(_config);
            }
            else
            {
                RoutineRunnerService.StartCoroutine(LoadConfig(url, force, promise));
            }
            return promise;
        }

        private IEnumerator LoadConfig(string url, bool force, IPromise<ConfigVO> promise)
        {
            // The stored config is reused only for the default URL without force. For example,
            // Load(false) after a successful load dispatches the same object without a new
            // request.
            if (!force && url == GetURL() && _config != null)
            {
                promise.Dispatch(_config);
                yield break;
            }
            WWW request = new WWW(url);
            request.threadPriority = ThreadPriority.High;
            yield return request;
            ConfigVO config = null;
            try
            {
                // A parse exception is treated like a null result, so invalid JSON reaches the
                // same fallback below.
                config = JsonUtility.FromJson<ConfigVO>(request.text);
            }
            catch (Exception)
            {
                config = null;
            }
            if (config == null)
            {
                if (IsCachedConfigEnabled())
                {
                    // The cached config is stored only for the default URL, but it is dispatched
                    // for any URL.
                    if (url == GetURL())
                    { _config = GetCachedConfig(); }
                    promise.Dispatch(GetCachedConfig());
                }
                else
                {
                    promise.ReportFail(new Exception("JSON parse error."));
                }
                yield break;
            }
            if (url == GetURL())
            { _config = config; }
            promise.Dispatch(config);
        }

        #endregion
    }
}
