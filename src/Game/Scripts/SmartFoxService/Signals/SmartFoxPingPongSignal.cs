/*
 * Signal passing an int and the BaseEvent to each listener, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class SmartFoxPingPongSignal : Signal<int, BaseEvent>
    {
        public SmartFoxPingPongSignal()
            : base()
        {
        }
    }
}
