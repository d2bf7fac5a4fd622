/*
 * Sends a report in two HTTP posts to the same support URL and settles a promise with the outcome.
 * The first post uploads the texture as a JPEG, and the cookie returned with it goes as a Cookie
 * header on the second post, which carries the form fields and the sender's screen name. Report
 * starts the coroutine on the routine runner and returns the promise at once.
 */
using System.Collections;
using Assets.Game.Scripts.ReportService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Assets.StrangeIoC.scripts.strange.extensions.promise.impl;
using UnityEngine;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.injector;

namespace Assets.Game.Scripts.ReportService.Services
{
    internal class Service : IReportService
    {
        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }

        public IPromise Report(Texture2D texture, string mail, string type, string message)
        {
            var promise = new Promise();
            RoutineRunnerService.StartCoroutine(Report(promise, texture, mail, type, message));
            return promise;
        }

        private IEnumerator Report(Promise promise, Texture2D texture, string mail, string type, string message)
        {
            var url = ConfigLoaderService.Config.root_path + "php/support.php";
            // The whole texture is encoded as JPEG for the body of the first post.
            var jpeg = texture.EncodeToJPG();
            var headers = new System.Collections.Generic.Dictionary<string, string>();
            headers.Add("Content-Type", "image/jpeg");

            var request = new WWW(url, jpeg, headers);
            request.threadPriority = ThreadPriority.High;
            yield return request; // Wait until the download is done

            if (!string.IsNullOrEmpty(request.error))
            {
                promise.ReportFail(new System.Exception(request.error + ": " + url));
                yield break;
            }

            headers = request.responseHeaders;
            // The cookie is looked up under "SetCookie", then "SET-COOKIE"; if neither exists, an
            // empty Cookie header is sent.
            var cookies = headers.ContainsKey("SetCookie") ? headers["SetCookie"] : headers.ContainsKey("SET-COOKIE") ? headers["SET-COOKIE"] : string.Empty;
            // A fresh dictionary replaces the response headers, so only the Cookie header goes
            // with the second request.
            headers = new System.Collections.Generic.Dictionary<string, string>();
            headers.Add("Cookie", cookies);

            var form = new WWWForm();
            form.AddField("email", mail);
            form.AddField("topic", type);
            form.AddField("name", UserHelper.ScreenName(SmartFoxService.Me));
            form.AddField("message", message);
            // The log field is always sent empty.
            form.AddField("log", string.Empty);
            request = new WWW(ConfigLoaderService.Config.root_path + "php/support.php", form.data, headers);
            request.threadPriority = ThreadPriority.High;
            yield return request; // Wait until the download is done

            if (!string.IsNullOrEmpty(request.error))
            {
                // Both failure messages carry the support URL.
                promise.ReportFail(new System.Exception(request.error + ": " + url));
                yield break;
            }

            // The promise resolves only after both posts succeed.
            promise.Dispatch();
        }
    }
}
