using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.Game.Scripts.WebGL
{
    /// <summary>
    /// Settings panel of the browser layout; ResizeViewForWebGLCommand leaves it at its own size.
    /// </summary>
    class WebGLSettingsView : View
    {
    }
}
