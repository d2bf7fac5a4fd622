/*
 * Scope of a mute given to IProfileAdminService.Mute; None is 0.
 */
namespace Assets.Game.Scripts.SmartFoxService.Services.Enums
{
    internal enum MuteType
    {
        None = 0,
        Room = 1,
        Everywhere = 2
    }
}
