/*
 * Read-only profile fields: id, screen name, gender, photo and points.
 */
namespace Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces
{
    internal interface IBasicProfileInfo
    {
        string Id { get; }
        string ScreenName { get; }
        string Gender { get; }
        string Photo { get; }
        int Points { get; }
    }
}
