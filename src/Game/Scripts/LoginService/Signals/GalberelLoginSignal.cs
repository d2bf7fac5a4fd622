/*
 * Signal carrying a GalberelLoginRequestVO; TryLogin dispatches it with an empty one.
 */
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.LoginService.Signals
{
    internal class GalberelLoginSignal : Signal<GalberelLoginRequestVO>
    {
    }
}
