/*
 * Signal dispatched by UserProfileService with the other party's id and the blockType code.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class UserBlockedSignal : Signal<string, int>
    {
        public UserBlockedSignal()
        {

        }
    }
}
