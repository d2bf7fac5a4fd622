/*
 * Signal dispatched with the shared VIPStatusVO each time UserProfileService gets a VipStatus
 * reply.
 */
using Assets.Game.Scripts.SmartFoxService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;
using Sfs2X.Core;

namespace Assets.Game.Scripts.SmartFoxService.Signals
{
    class VIPStatusReceivedSignal : Signal<VIPStatusVO>
    {
        public VIPStatusReceivedSignal()
        {
        }
    }
}
