/*
 * Listener signature receiving the IEvent, matching EventCallbackType.ONE_ARGUMENT.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
}
