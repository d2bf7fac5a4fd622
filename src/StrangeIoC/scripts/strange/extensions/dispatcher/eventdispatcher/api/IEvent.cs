/*
 * An event carries a type key, its dispatcher target and a data payload, all settable.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEvent
    {
        object type { get; set; }
        IEventDispatcher target { get; set; }
        object data { get; set; }
    }
}
