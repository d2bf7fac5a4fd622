/*
 * Logs in against an HTTP endpoint with a username and password, taken either from the injected
 * request or from JSON saved under a persistence key, and reports the outcome through
 * LoginResultSignal. Execute retains the command, reads the saved JSON and hands it to the Login
 * coroutine on the routine runner. Login posts a form, parses the JSON reply and dispatches
 * success with a filled LoginInfoVO or failure with an empty one. Each exit of Login dispatches
 * the result once and then calls Release, which balances the Retain in Execute.
 */
using System;
using System.Collections;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.RoutineRunnerService.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;

namespace Assets.Game.Scripts.LoginService.Commands
{
    internal class GalberelLoginCommand : Command
    {
        [Inject]
        public GalberelLoginRequestVO RequestVO { get; set; }

        [Inject]
        public LoginResultSignal LoginResult { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }

        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }

        [Inject]
        public IRoutineRunnerService RoutineRunnerService { get; set; }

        public override void Execute()
        {
            // Retain keeps the command alive while the coroutine runs after Execute returns.
            Retain();

            string json = null;
            // The key gets a "_custom" suffix when the custom config is on, matching the key
            // SaveGalberelLoginCredentialsCommand writes, so each config keeps its own saved
            // login.
            if (PersistenceService.HasKey("login_galberel" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty)))
            {
                json = PersistenceService.GetString("login_galberel" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty));
                // An empty stored string is handled the same as a missing key.
                if (string.IsNullOrEmpty(json))
                {
                    json = null;
                }
            }

            RoutineRunnerService.StartCoroutine(Login(json));
        }

        private IEnumerator Login(string json = null)
        {
            GalberelLoginRequestVO vo = null;
            try
            {
                // Any parse failure leaves vo null instead of ending the coroutine with an
                // exception.
                vo = JsonUtility.FromJson<GalberelLoginRequestVO>(json);
            }
            catch (Exception)
            {
                vo = null;
            }

            // Injected credentials replace the saved ones only when both username and password are
            // non-empty; a request VO with either field empty, such as a freshly constructed one,
            // leaves the saved JSON in use.
            if (!string.IsNullOrEmpty(RequestVO.Username) && !string.IsNullOrEmpty(RequestVO.Password))
            {
                vo = RequestVO;
            }

            if (vo == null)
            {
                LoginResult.Dispatch(false, new LoginInfoVO());
                Release();
                yield break;
            }

            var form = new WWWForm();
            form.AddField("username", vo.Username);
            form.AddField("password", vo.Password);
            form.AddField("game", ConfigLoaderService.Config.galberel_login_param);

            var request = new WWW(ConfigLoaderService.Config.galberel_login_url, form);
            yield return request;

            if (string.IsNullOrEmpty(request.text))
            {
                LoginResult.Dispatch(false, new LoginInfoVO());
                Release();
                yield break;
            }

            GalberelLoginResultVO result = null;
            try
            {
                result = JsonUtility.FromJson<GalberelLoginResultVO>(request.text);
            }
            catch (Exception)
            {
                result = null;
            }

            // A reply counts as success only if it parsed, its success flag is true and its id is
            // non-zero.
            if (result == null || !result.success || result.galberelId == 0)
            {
                LoginResult.Dispatch(false, new LoginInfoVO());
                Release();
                yield break;
            }

            var info = new LoginInfoVO()
            {
                Type = LoginType.GALBEREL,
                Id = result.galberelId.ToString(),
                Username = vo.Username,
                Password = vo.Password,
                IsFacebook = false,
                IsGuest = false
            };

            LoginResult.Dispatch(true, info);
            Release();
        }
    }
}
