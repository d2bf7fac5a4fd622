/*
 * Event dispatcher error kinds: null key, type mismatch, invocation failure.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api
{
    public enum EventDispatcherExceptionType
    {
        EVENT_KEY_NULL,
        EVENT_TYPE_MISMATCH,
        TARGET_INVOCATION
    }
}
