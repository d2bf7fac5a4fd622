/*
 * Send queue choices; NONE is 0 and ISmartFoxService.Send's default.
 */
namespace Assets.Game.Scripts.LoginService.Services.Enums
{
    public enum SmartFoxQueueType
    {
        NONE = 0,
        IMMEDIATE = 1,
        AFTER_LOGIN = 2,
    }
}
