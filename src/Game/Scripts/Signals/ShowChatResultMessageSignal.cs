/*
 * Signal that delivers a ChatSendResult enum value to each listener bound to it.
 */
namespace Assets.Game.Scripts.Signals
{
    using Assets.Game.Scripts.SmartFoxService.Services.Enums;
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class ShowChatResultMessageSignal : Signal<ChatSendResult>
    {
    }
}
