/*
 * Result of each IChatService send call; None is 0 and Sent is 1, the rest name other outcomes.
 */
namespace Assets.Game.Scripts.SmartFoxService.Services.Enums
{
    internal enum ChatSendResult
    {
        None = 0,
        Sent = 1,
        Disabled = 2,
        AdminBlocked = 3,
        AdminBlockedYou = 4,
        Blocked = 5,
        BlockedFrom = 6,
        SameGame = 7,
        VIP = 8,
        GameLimit = 9
    }
}
