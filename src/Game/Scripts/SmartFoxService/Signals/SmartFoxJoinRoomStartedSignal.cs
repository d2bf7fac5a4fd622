/*
 * Signal carrying one string to each listener, with no BaseEvent attached.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxJoinRoomStartedSignal : Signal<string>
    {
        public SmartFoxJoinRoomStartedSignal()
        {
        }
    }
}
