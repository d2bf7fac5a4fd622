/*
 * Parameterless signal: dispatching it just notifies its bound listeners or commands.
 */
namespace Assets.Game.Scripts.Signals
{
    using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

    internal class DisconnectSignal : Signal
    {
    }
}
