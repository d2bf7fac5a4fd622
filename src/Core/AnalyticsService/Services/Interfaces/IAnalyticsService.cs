/*
 * Contract for a service that holds a set of analytics adapters, added, removed or looked up by
 * type or by instance with a success flag, and exposes a Router adapter.
 */
namespace Assets.Core.AnalyticsService.Services.Interfaces
{
    internal interface IAnalyticsService
    {
        IAnalyticsAdapter Router { get; }

        bool AddAdapter<T>() where T : IAnalyticsAdapter, new();

        bool AddAdapter(IAnalyticsAdapter adapter);

        bool RemoveAdapter<T>() where T : IAnalyticsAdapter, new();

        bool RemoveAdapter(IAnalyticsAdapter adapter);

        IAnalyticsAdapter GetAdapter<T>() where T : IAnalyticsAdapter, new();

        IAnalyticsAdapter[] GetAdapters();
    }
}
