/*
 * Signal with a single BaseEvent argument; listeners get no other data from it.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxLogoutResultSignal : Signal<BaseEvent>
    {
        public SmartFoxLogoutResultSignal()
            : base()
        {
        }
    }
}
