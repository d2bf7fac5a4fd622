/*
 * Signal passing a bool, a float and the BaseEvent to each listener, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxConnectionResultSignal : Signal<bool, float, BaseEvent>
    {
        public SmartFoxConnectionResultSignal()
            : base()
        {
        }
    }
}
