/*
 * Connectivity states; None is 0, the default of an unset status.
 */
namespace Assets.Core.InternetStatusService.Services.Enums
{
    public enum InternetStatus
    {
        None = 0,
        NotReachable = 1,
        Reachable = 2,
    }
}
