/*
 * Payload-free signal; listeners learn only that it was dispatched.
 */
namespace Assets.Game.Scripts.Signals
{
    using StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class RoomSubscribeFailedSignal : Signal
    {
    }
}
