using System.Collections.Generic;
using System.IO;
using Assets.Core.AnalyticsService;
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Core.AudioService;
using Assets.Core.AudioService.Models.Interfaces;
using Assets.Core.AudioService.Signals;
using Assets.Core.InternetStatusService;
using Assets.Core.InternetStatusService.Services.Enums;
using Assets.Core.InternetStatusService.Services.Interfaces;
using Assets.Core.InternetStatusService.Signals;
using Assets.Core.LazyLoadingService;
using Assets.Core.LazyLoadingService.Services.Interfaces;
using Assets.Core.LocalizationService;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.PersistenceService;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.RoutineRunnerService;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Pisti.Tests
{
    // The view manager's test context plus the configs of the core services that Context.mapBindings calls.
    public class ServicesContext : CoreContext
    {
        public ServicesContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            base.mapBindings();
            InternetStatusConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            LocalizationConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            PersistenceServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            RoutineRunnerServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            AudioServiceConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            AnalyticsConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            LazyLoadingConfig.Configure(commandBinder, injectionBinder, mediationBinder);
        }
    }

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

    class LazyElement : MonoBehaviour, ILazyUIElement
    {
        public readonly List<string> Calls = new List<string>();
        public void OnLazyUIElement(bool visible, bool firstTime) => Calls.Add(visible + " " + firstTime);
    }

    public class CoreServicesTests
    {
        ServicesContext _context;
        GameObject _canvas;

        public CoreServicesTests() => Start();

        void Start()
        {
            Host.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "pisti-core-services-prefs.json");
            var root = new GameObject("Root");
            _canvas = new GameObject("Canvas");
            _canvas.transform.SetParent(root.transform, false);
            _context = new ServicesContext(root.AddComponent<ContextView>());
        }

        T Get<T>() => _context.injectionBinder.GetInstance<T>();

        [Fact]
        public void PersistedValuesAreReadBackFromThePrefsFile()
        {
            File.Delete(PlayerPrefs.FilePath);
            var prefs = Get<IPersistenceService>();
            prefs.SetString("loginType", "guest");
            prefs.SetInt("music", 0);
            prefs.SetString("BoughtItem", "x");
            prefs.DeleteKey("BoughtItem");
            prefs.Save();

            Start();
            prefs = Get<IPersistenceService>();

            Assert.Equal("guest", prefs.GetString("loginType"));
            Assert.Equal(0, prefs.GetInt("music", 1));
            Assert.Equal(1, prefs.GetInt("vibration", 1));
            Assert.False(prefs.HasKey("BoughtItem"));
        }

        [Fact]
        public void TextsAreFormattedWithTheirArgumentsAndThePluralFollowsN()
        {
            var localization = Get<ILocalizationService>();

            Assert.Equal("Ali masaya girdi.", localization._("{0} masaya girdi.", "Ali"));
            Assert.Equal("1 Oyuncu", localization._n("{0} Oyuncu", "{0} Oyuncular", 1, 1));
            Assert.Equal("3 Oyuncular", localization._n("{0} Oyuncu", "{0} Oyuncular", 3, 3));
        }

        [Fact]
        public void CheckResolvesTheEngineReachabilityAndOnlyChangesAreSignalled()
        {
            var internet = Get<IInternetStatusService>();
            var changes = new List<InternetStatus>();
            var results = new List<InternetStatus>();
            Get<InternetStatusChangedSignal>().AddListener(changes.Add);

            Application.internetReachability = NetworkReachability.NotReachable;
            internet.Check().Then(results.Add);
            internet.Check().Then(results.Add);
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            internet.Check().Then(results.Add);

            Assert.Equal(new[] { InternetStatus.NotReachable, InternetStatus.NotReachable, InternetStatus.Reachable }, results);
            Assert.Equal(new[] { InternetStatus.NotReachable, InternetStatus.Reachable }, changes);
            Assert.Equal(InternetStatus.Reachable, internet.Status);
        }

        [Fact]
        public void TheClipOfAOneArgumentPlayAudioReachesTheSource()
        {
            var clip = new AudioClip();

            Get<PlayAudioSignal>().Dispatch(clip);

            Assert.Same(clip, Get<IAudioModel>().Source.lastPlayed);
        }

        [Fact]
        public void TheRouterHandsEveryCallToEachAdapter()
        {
            var analytics = Get<IAnalyticsService>();
            var second = new RecordingAdapter();
            Assert.True(analytics.AddAdapter<RecordingAdapter>());
            Assert.False(analytics.AddAdapter<RecordingAdapter>());
            analytics.AddAdapter(second);

            analytics.Router.LogCustom("AppInit");
            analytics.Router.LogPurchase(1m, "TRY", true, null, null, "chips", null);

            var expected = new[] { "custom AppInit", "purchase chips" };
            Assert.Equal(expected, ((RecordingAdapter)analytics.GetAdapter<RecordingAdapter>()).Calls);
            Assert.Equal(expected, second.Calls);
        }

        [Fact]
        public void ALazyElementHearsOfItsFirstVisibilityThenOfEachChange()
        {
            var item = new GameObject("Item");
            item.SetActive(false);
            item.transform.SetParent(_canvas.transform, false);
            var element = item.AddComponent<LazyElement>();
            Get<ILazyLoadingService>().Init();

            Host.Frame();
            item.SetActive(true);
            Host.Frame();
            Host.Frame();
            _canvas.SetActive(false);
            Host.Frame();
            _canvas.SetActive(true);
            Host.Frame();

            Assert.Equal(new[] { "True True", "False False", "True False" }, element.Calls);
        }
    }
}
