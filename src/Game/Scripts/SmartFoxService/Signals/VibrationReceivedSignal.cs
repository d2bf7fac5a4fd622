/*
 * Signal carrying a single SmartFox User to each listener added to it.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class VibrationReceivedSignal : Signal<User>
    {
        public VibrationReceivedSignal()
        {
        }
    }
}
