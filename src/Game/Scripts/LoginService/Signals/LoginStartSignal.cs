/*
 * Signal carrying a LoginType, bound by LoginConfig as an injectable singleton.
 */
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.LoginService.Signals
{
    internal class LoginStartSignal : Signal<LoginType>
    {
    }
}
