/*
 * Keys for the context, its view and its local and cross-context dispatchers.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.context.api
{
    public enum ContextKeys
    {
        CONTEXT,
        CONTEXT_VIEW,
        CONTEXT_DISPATCHER,
        CROSS_CONTEXT_DISPATCHER
    }
}
