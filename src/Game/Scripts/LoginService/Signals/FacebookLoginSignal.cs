/*
 * Parameterless signal that LoginConfig binds to a Facebook login command.
 */
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Game.Scripts.LoginService.Signals
{
    internal class FacebookLoginSignal : Signal
    {
    }
}
