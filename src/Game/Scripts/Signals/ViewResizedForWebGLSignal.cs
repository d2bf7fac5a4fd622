/*
 * Signal carrying a MonoBehaviour reference to each bound listener.
 */
namespace Assets.Game.Scripts.Signals
{
    using StrangeIoC.scripts.strange.extensions.signal.impl;
    using UnityEngine;

    internal class ViewResizedForWebGLSignal : Signal<MonoBehaviour>
    {
    }
}
