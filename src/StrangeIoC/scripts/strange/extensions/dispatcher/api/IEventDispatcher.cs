/*
 * Three dispatch contracts: Dispatch sends an event with optional data, ITriggerable takes
 * triggers by type or key and returns a bool, and ITriggerProvider adds, removes and counts
 * triggerables.
 */
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.api
{
    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }

    public interface ITriggerable
    {
        bool Trigger<T>(object data);
        bool Trigger(object key, object data);
    }

    public interface ITriggerProvider
    {
        void AddTriggerable(ITriggerable target);
        void RemoveTriggerable(ITriggerable target);
        int Triggerables { get; }
    }
}
