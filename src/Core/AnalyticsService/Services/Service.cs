/*
 * Fans analytics events out to the adapters in _adapters. Callers add or remove adapters, then log
 * through Router, which returns the service itself. Each Log method then calls the same method on
 * every adapter in turn. Lookups and the generic add and remove methods match adapters by type,
 * while the instance overloads match them by equality.
 */
using System.Collections.Generic;
using Assets.Core.AnalyticsService.Services.Interfaces;

namespace Assets.Core.AnalyticsService.Services {
    /// <summary>
    /// Keeps at most one adapter of each type. The service is its own Router: every call made on
    /// it goes to each adapter in the order they were added.
    /// </summary>
    internal class Service : IAnalyticsService, IAnalyticsAdapter {

        private List<IAnalyticsAdapter> _adapters = new List<IAnalyticsAdapter>();

        public IAnalyticsAdapter Router {get {return this;}}

        public Service() {}

        public bool AddAdapter<T>() where T : IAnalyticsAdapter, new() {
            // This short-circuits, so new T() is built only when GetAdapter finds no adapter of
            // type T. When one already exists, the result is false and nothing is constructed.
            return GetAdapter<T>() == null && AddAdapter(new T());
        }

        public bool AddAdapter(IAnalyticsAdapter adapter) {
            // Contains uses the adapter's Equals, which is reference equality unless overridden.
            // Adding the same instance twice therefore gives false the second time.
            if (_adapters.Contains(adapter)) {
                return false;
            }

            _adapters.Add(adapter);
            return true;
        }

        public bool RemoveAdapter<T>() where T : IAnalyticsAdapter, new() {
            // When no adapter of type T is present, GetAdapter gives null, and removing null from
            // the list finds nothing and returns false.
            return RemoveAdapter(GetAdapter<T>());
        }

        public bool RemoveAdapter(IAnalyticsAdapter adapter) {
            return _adapters.Remove(adapter);
        }

        public IAnalyticsAdapter GetAdapter<T>() where T : IAnalyticsAdapter, new() {
            // Matches with "is", so an instance of a subclass of T also counts, and the first
            // match in insertion order wins.
            return _adapters.Find(adapter => adapter is T);
        }

        public IAnalyticsAdapter[] GetAdapters() {
            // Returns a copy, so changing the array leaves the service's list untouched.
            return _adapters.ToArray();
        }

        public void LogCustom(string eventName, Dictionary<string, object> attributes = null) {
            // Runs over the live list in order, so an adapter that throws keeps the adapters after
            // it from receiving the event.
            _adapters.ForEach(adapter => adapter.LogCustom(eventName, attributes));
        }

        public void LogLevelStart(string level) {
            _adapters.ForEach(adapter => adapter.LogLevelStart(level));
        }

        public void LogLevelEnd(string level) {
            _adapters.ForEach(adapter => adapter.LogLevelEnd(level));
        }

        public void LogLogin(string method, bool success, Dictionary<string, object> attributes) {
            _adapters.ForEach(adapter => adapter.LogLogin(method, success, attributes));
        }

        public void LogStartCheckout(decimal totalPrice, string currency, int itemCount, Dictionary<string, object> attributes) {
            _adapters.ForEach(adapter => adapter.LogStartCheckout(totalPrice, currency, itemCount, attributes));
        }

        public void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId, Dictionary<string, object> attributes) {
            _adapters.ForEach(adapter => adapter.LogPurchase(price, currency, success, itemName, itemType, itemId, attributes));
        }
    }
}
