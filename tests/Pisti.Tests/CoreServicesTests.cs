/*
 * Builds an injection context with the analytics bindings and checks that the analytics router
 * hands each logged call to every registered adapter. The test constructor clears the Host scene
 * and builds a Root object with a Canvas child. It then starts a ServicesContext on a ContextView,
 * and Get resolves instances from that context's injection binder. RecordingAdapter keeps one tag
 * per call, so the order of calls can be compared across adapters.
 */
using System.Collections.Generic;
using Assets.Core.AnalyticsService;
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Pisti.Tests
{
    // The view manager's test context plus the analytics config that Context.mapBindings calls.
    public class ServicesContext : CoreContext
    {
        public ServicesContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            // The core bindings are made first, and the analytics configuration then adds its
            // bindings to the same command, injection and mediation binders.
            base.mapBindings();
            AnalyticsConfig.Configure(commandBinder, injectionBinder, mediationBinder);
        }
    }

    /// <summary>
    /// Each method appends a tag made of the call's name and at most one argument and ignores the
    /// rest. For example, LogPurchase(1m, "TRY", true, null, null, "chips", null) records "purchase
    /// chips", because itemId is the sixth parameter.
    /// </summary>
    class RecordingAdapter : IAnalyticsAdapter
    {
        public readonly List<string> Calls = new List<string>();
        public void LogCustom(string eventName, Dictionary<string, object> attributes = null) => Calls.Add("custom " + eventName);
        public void LogLevelStart(string level) => Calls.Add("start " + level);
        public void LogLevelEnd(string level) => Calls.Add("end " + level);
        public void LogLogin(string method, bool success, Dictionary<string, object> attributes) => Calls.Add("login " + method);
        public void LogStartCheckout(decimal totalPrice, string currency, int itemCount, Dictionary<string, object> attributes) => Calls.Add("checkout");
        public void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId, Dictionary<string, object> attributes) => Calls.Add("purchase " + itemId);
    }

    public class CoreServicesTests
    {
        readonly ServicesContext _context;

        public CoreServicesTests()
        {
            // The reset comes before any GameObject is created, so objects left by an earlier test
            // are not in this test's scene.
            Host.Reset();
            var root = new GameObject("Root");
            // The Canvas is parented under Root before the context is built, so it already exists
            // when the context starts.
            new GameObject("Canvas").transform.SetParent(root.transform, false);
            _context = new ServicesContext(root.AddComponent<ContextView>());
        }

        T Get<T>() => _context.injectionBinder.GetInstance<T>();

        [Fact]
        public void TheRouterHandsEveryCallToEachAdapter()
        {
            var analytics = Get<IAnalyticsService>();
            var second = new RecordingAdapter();
            // Registering by type succeeds once, and a second registration of the same type
            // returns false.
            Assert.True(analytics.AddAdapter<RecordingAdapter>());
            Assert.False(analytics.AddAdapter<RecordingAdapter>());
            // The return value of the instance overload is not checked, but the assertions below
            // require this second RecordingAdapter to receive calls too.
            analytics.AddAdapter(second);

            analytics.Router.LogCustom("AppInit");
            analytics.Router.LogPurchase(1m, "TRY", true, null, null, "chips", null);

            var expected = new[] { "custom AppInit", "purchase chips" };
            // GetAdapter returns the adapter registered by type, which is cast back to reach its
            // recorded calls; both adapters must show the same two tags in the same order.
            Assert.Equal(expected, ((RecordingAdapter)analytics.GetAdapter<RecordingAdapter>()).Calls);
            Assert.Equal(expected, second.Calls);
        }
    }
}
