/*
 * Signal with a reason string and BaseEvent; UserProfileService listens to it to drop pending
 * profile requests.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxConnectionLostSignal : Signal<string, BaseEvent>
    {
        public SmartFoxConnectionLostSignal()
            : base()
        {
        }
    }
}
