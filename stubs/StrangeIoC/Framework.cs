// Stand-in for the StrangeIoC types the vendored api files name but the code never calls (so that those files compile).
namespace Assets.StrangeIoC.scripts.strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEventDispatcher
    {
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.pool.impl
{
    public class Pool<T>
    {
    }
}
