/*
 * A view that holds a readable and writable reference to its IContext.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.StrangeIoC.scripts.strange.extensions.context.api
{
    public interface IContextView : IView
    {
        IContext context
        {
            get;
            set;
        }
    }
}
