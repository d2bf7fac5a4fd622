/*
 * Signal whose listeners receive a long, a float, an int and a bool, in that order.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class FortuneWheelTimeUpdatedSignal : Signal<long, float, int, bool>
    {
        public FortuneWheelTimeUpdatedSignal()
        {
        }
    }
}
