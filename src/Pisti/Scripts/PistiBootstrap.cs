using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using JetBrains.Annotations;

namespace Assets.Pisti.Scripts
{
    /// <summary>
    /// Context view of the card table. Made after the main Bootstrap, so its context becomes a
    /// child of the main one and shares its cross-context bindings. Its first child is the root
    /// of the Pişti views (see InitCommand).
    /// </summary>
    internal class PistiBootstrap : ContextView
    {
        [UsedImplicitly]
        private void Awake()
        {
            context = new PistiContext(this);
        }
    }
}
