/*
 * Holds the current login info and maps the persisted "loginType" value to the matching login
 * signal. The info changes only when LoginResultSignal reports success with non-null info, so a
 * failed attempt keeps the previous value. HasLoginInfo and TryLogin both read "loginType" and
 * accept only "facebook", "galberel" and "guest", while ClearAuthenticationData removes that key
 * and, on request, the per-type credential keys. Custom-login settings come from the Bootstrap
 * component on the context view.
 */
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.LoginService.Signals;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Facebook.Unity;
using UnityEngine;

namespace Assets.Game.Scripts.LoginService.Services
{
    internal class Service : ILoginService
    {
        LoginInfoVO _info;

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView { get; set; }

        [Inject] public LoginResultSignal LoginResult { get; set; }
        [Inject] public FacebookLoginSignal FacebookLogin { get; set; }
        [Inject] public GalberelLoginSignal GalberelLogin { get; set; }
        [Inject] public GuestLoginSignal GuestLogin { get; set; }
        [Inject] public IPersistenceService PersistenceService { get; set; }

        public LoginInfoVO Info
        {
            get
            {
                return _info;
            }
        }

        [PostConstruct]
        public void PostConstruct()
        {
            // The listener is added after injection, when LoginResult is already set.
            LoginResult.AddListener(OnLoginResult);
        }

        private void OnLoginResult(bool status, LoginInfoVO info)
        {
            // Failures and null info leave _info unchanged.
            if (!status || info == null)
            {
                return;
            }

            _info = info;
        }

        public bool HasLoginInfo()
        {
            // A missing key, an empty value and an unknown value all count as no saved login.
            if (!PersistenceService.HasKey("loginType"))
            {
                return false;
            }

            var value = PersistenceService.GetString("loginType");
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            switch (value)
            {
                case "facebook":
                    return true;
                case "galberel":
                    return true;
                case "guest":
                    return true;
                default:
                    return false;
            }
        }

        public bool TryLogin()
        {
            if (!HasLoginInfo())
            {
                return false;
            }

            var loginType = PersistenceService.GetString("loginType");
            switch (loginType)
            {
                case "facebook":
                    FacebookLogin.Dispatch();
                    break;
                case "galberel":
                    GalberelLogin.Dispatch(new GalberelLoginRequestVO());
                    break;
                case "guest":
                    GuestLogin.Dispatch();
                    break;
                default:
                    return false;
            }

            // True means a login signal was dispatched, not that login succeeded; the outcome
            // arrives later through LoginResultSignal.
            return true;
        }

        public bool IsCustomLoginEnabled()
        {
            // Both custom-login methods read from the Bootstrap component on the injected context
            // view.
            return ContextView.GetComponent<Bootstrap>().UseCustomLogin;
        }

        public LoginInfoVO GetCustomLoginInfo()
        {
            return ContextView.GetComponent<Bootstrap>().CustomLoginInfo;
        }

        public void ClearAuthenticationData(bool deep = false, LoginType target = LoginType.NONE)
        {
            var loginType = PersistenceService.GetString("loginType");
            // The Facebook SDK logout runs only when the saved type is "facebook".
            if (!string.IsNullOrEmpty(loginType) && loginType == "facebook")
            {
                FB.LogOut();
            }

            // Removing "loginType" alone makes HasLoginInfo and TryLogin return false, while the
            // saved credential keys stay unless deep is set.
            PersistenceService.DeleteKey("loginType");

            // With deep set, target picks which credential keys go and NONE clears all of them;
            // for example, deep true with target GUEST deletes "login_guest" and
            // "login_guest_custom" and keeps the Galberel keys.
            if (deep)
            {
                if (target == LoginType.NONE || target == LoginType.GUEST)
                {
                    PersistenceService.DeleteKey("login_guest");
                    PersistenceService.DeleteKey("login_guest_custom");
                }

                if (target == LoginType.NONE || target == LoginType.FACEBOOK)
                {
                    PersistenceService.DeleteKey("login_facebook");
                }

                if (target == LoginType.NONE || target == LoginType.GALBEREL)
                {
                    PersistenceService.DeleteKey("login_galberel");
                    PersistenceService.DeleteKey("login_galberel_custom");
                }
            }

            // One Save call persists all the deletions above.
            PersistenceService.Save();
        }
    }
}
