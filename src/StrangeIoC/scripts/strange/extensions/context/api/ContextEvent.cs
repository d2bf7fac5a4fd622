/*
 * Context lifecycle events; START is the only one.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.context.api
{
    public enum ContextEvent
    {
        START
    }
}
