/*
 * Callback shapes matching EmptyCallback and EventCallback, plus NOT_FOUND.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api
{
    public enum EventCallbackType
    {
        NO_ARGUMENTS,
        ONE_ARGUMENT,
        NOT_FOUND
    }
}
