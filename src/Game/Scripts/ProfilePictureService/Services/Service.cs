/*
 * Loads images over HTTP, caches each texture by its URL and hands results back through promises.
 * Requests that miss the cache go into a list queue; RunQueue starts a download coroutine only
 * when none is running, and each coroutine clears the flag and calls RunQueue again when it ends,
 * so downloads run one at a time in request order. The user overloads build an avatar URL from the
 * config root path before entering the same queue.
 */
using System;
using System.Collections;
using Assets.Game.Scripts.ProfilePictureService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using Sfs2X.Entities;
using UnityEngine;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.ProfilePictureService.Services
{
    internal class Service : IProfilePictureService
    {
        /// <summary>
        /// True while a download coroutine is active; RunQueue returns at once while it is set.
        /// </summary>
        private bool _queueRunning;
        private readonly System.Collections.Generic.Dictionary<string, Texture2D> _images = new System.Collections.Generic.Dictionary<string, Texture2D>();
        private readonly System.Collections.Generic.List<QueueVO> _queue = new System.Collections.Generic.List<QueueVO>();

        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }

        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }

        public IPromise<Texture2D> Load(string url)
        {
            var promise = new Promise<Texture2D>();
            // A cached URL resolves at once without queueing.
            if (_images.ContainsKey(url))
            {
                promise.Dispatch(_images[url]);
                return promise;
            }

            _queue.Add(new QueueVO()
            {
                Promise = promise,
                URL = url
            });

            RunQueue();

            return promise;
        }

        public IPromise<Texture2D> Load(User user, bool thumb = false)
        {
            // A null user passes a null id and file name, which makes the next overload fail the
            // promise.
            return Load(user != null ? user.Name : null, user != null ? UserHelper.Photo(user) : null, thumb);
        }

        public IPromise<Texture2D> Load(string id, string fileName, bool thumb = false)
        {
            var promise = new Promise<Texture2D>();
            if (id == null || fileName == null)
            {
                promise.ReportFail(new Exception("User photo not found."));
                return promise;
            }

            // Example: id "42", fileName "p1" and thumb true give root_path +
            // "users/42/images/avatar/p1_thumb.jpg".
            var url = ConfigLoaderService.Config.root_path + "users/" + id + "/images/avatar/" + fileName + (thumb ? "_thumb" : string.Empty) + ".jpg";
            if (_images.ContainsKey(url))
            {
                promise.Dispatch(_images[url]);
                return promise;
            }

            _queue.Add(new QueueVO()
            {
                Promise = promise,
                URL = url
            });

            RunQueue();

            return promise;
        }

        private void RunQueue()
        {
            if (_queueRunning)
            {
                return;
            }

            if (_queue.Count == 0)
            {
                return;
            }

            _queueRunning = true;

            var queueItem = _queue[0];
            _queue.RemoveAt(0);

            // Entries with no promise or no URL are skipped.
            while (queueItem.Promise == null || queueItem.URL == null)
            {
                if (_queue.Count == 0)
                {
                    return;
                }

                queueItem = _queue[0];
                _queue.RemoveAt(0);
            }

            if (queueItem.Promise == null || queueItem.URL == null)
            {
                return;
            }

            RoutineRunnerService.StartCoroutine(Load(queueItem.Promise, queueItem.URL));
        }

        private IEnumerator Load(IPromise<Texture2D> promise, string url)
        {
            // Checked again because the same URL can be queued twice, and an earlier download may
            // have cached it in the meantime.
            if (_images.ContainsKey(url))
            {
                promise.Dispatch(_images[url]);
                _queueRunning = false;
                RunQueue();
                yield break;
            }

            // Once 300 textures are cached, the whole cache is emptied before this download.
            if (_images.Count >= 300)
            {
                _images.Clear();
            }

            var texture = new Texture2D(1, 1);

            var request = new WWW(url);
            request.threadPriority = ThreadPriority.BelowNormal;
            yield return request;

            if (!string.IsNullOrEmpty(request.error))
            {
                // On error the placeholder texture is destroyed and the promise fails with the
                // error and URL.
                UnityEngine.Object.Destroy(texture);
                promise.ReportFail(new Exception(request.error + ": " + url));
                _queueRunning = false;
                RunQueue();
                yield break;
            }

            request.LoadImageIntoTexture(texture);

            // Removing first lets Add succeed even when the key already exists.
            _images.Remove(url);
            _images.Add(url, texture);

            promise.Dispatch(_images[url]);

            // The flag is cleared before RunQueue so the next queued item can start.
            _queueRunning = false;
            RunQueue();
        }

        class QueueVO
        {
            public IPromise<Texture2D> Promise;
            public string URL;
        }
    }
}
