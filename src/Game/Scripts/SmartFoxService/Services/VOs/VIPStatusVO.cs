/*
 * Mutable VIP flag and date string, updated in place by UserProfileService.
 */
namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class VIPStatusVO
    {
        public bool Status;
        public string Date = string.Empty;
    }
}
