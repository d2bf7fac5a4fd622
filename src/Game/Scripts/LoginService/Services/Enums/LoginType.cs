/*
 * Login methods; NONE is 0 and is ClearAuthenticationData's default target.
 */
namespace Assets.Game.Scripts.LoginService.Services.Enums
{
    internal enum LoginType
    {
        NONE = 0,
        FACEBOOK = 1,
        GALBEREL = 2,
        GUEST = 3,
        NEW = 4
    }
}
