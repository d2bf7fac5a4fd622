/*
 * Holds a LoginInfoVO, tries a login, and can supply a custom login. ClearAuthenticationData
 * defaults to deep false and target LoginType.NONE.
 */
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.VOs;

namespace Assets.Game.Scripts.LoginService.Services.Interfaces
{
    internal interface ILoginService
    {
        LoginInfoVO Info { get; }
        bool HasLoginInfo();
        bool TryLogin();
        bool IsCustomLoginEnabled();
        LoginInfoVO GetCustomLoginInfo();
        void ClearAuthenticationData(bool deep = false, LoginType target = LoginType.NONE);
    }
}
