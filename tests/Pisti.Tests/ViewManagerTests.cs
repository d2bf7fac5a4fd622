/*
 * Tests the view manager and breadcrumbs services through a small StrangeIoC context built on a
 * bare scene: a Root object with one Canvas child, whose ContextView boots CoreContext.
 * CoreContext adds the view manager bindings and, once the context starts, runs SetRootCommand so
 * that created views are parented under that child. xUnit makes a new instance per test, so the
 * constructor resets the host, rebuilds the scene and logs each view signal as text in _signals.
 * The tests compare that log in order. The empty view classes serve only as distinct types to
 * create.
 */
using System.Collections.Generic;
using Assets.Core;
using Assets.Core.Signals;
using Assets.Core.ViewManagerService;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Core.ViewManagerService.Signals;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Pisti.Tests
{
    // A scene root whose context binds the view manager and, on start, roots it at the first child (as InitCommand does with the Canvas).
    public class CoreContext : SignalContext
    {
        public CoreContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            base.mapBindings();
            ViewManagerConfig.Configure(commandBinder, injectionBinder, mediationBinder);
            // Once() unbinds the command after its first run, so the root is set a single time,
            // when the context starts.
            commandBinder.GetBinding<ContextStartedSignal>().To<SetRootCommand>().Once();
        }
    }

    public class SetRootCommand : Command
    {
        [Inject(ContextKeys.CONTEXT_VIEW)] public GameObject ContextView { get; set; }
        [Inject] public IViewManagerService ViewManager { get; set; }

        /// <summary>
        /// Child 0 is the Canvas made in the test constructor; the cast requires that child's
        /// transform to be a RectTransform.
        /// </summary>
        public override void Execute() => ViewManager.SetRoot((RectTransform)ContextView.transform.GetChild(0));
    }

    public class HomeView : MonoBehaviour { }
    public class RoomView : MonoBehaviour { }
    public class AlertView : MonoBehaviour { }
    public class LoadingView : MonoBehaviour { }

    public class ViewManagerTests
    {
        readonly CoreContext _context;
        readonly IViewManagerService _views;
        readonly List<string> _signals = new List<string>();

        public ViewManagerTests()
        {
            // Clears host state that a previous test's context may have left behind.
            Host.Reset();
            var root = new GameObject("Root");
            // Passing false keeps the child's local position, rotation and scale unchanged when it
            // is parented.
            new GameObject("Canvas").transform.SetParent(root.transform, false);
            // The tests rely on the root already being set when this constructor returns, since
            // they create views at once.
            _context = new CoreContext(root.AddComponent<ContextView>());
            _views = _context.injectionBinder.GetInstance<IViewManagerService>();
            // Each listener logs the signal kind and view type name, so both order and target can
            // be asserted as plain strings.
            _context.injectionBinder.GetInstance<ViewCreatedSignal>().AddListener(v => _signals.Add("created " + v.GetType().Name));
            _context.injectionBinder.GetInstance<ViewEnabledSignal>().AddListener(v => _signals.Add("enabled " + v.GetType().Name));
            _context.injectionBinder.GetInstance<ViewDisabledSignal>().AddListener(v => _signals.Add("disabled " + v.GetType().Name));
            _context.injectionBinder.GetInstance<ViewDestroyedSignal>().AddListener(v => _signals.Add("destroyed " + v.GetType().Name));
        }

        [Fact]
        public void CreateParentsTheViewUnderTheRootAndAnnouncesIt()
        {
            HomeView home = _views.Create<HomeView>();

            Assert.Same(_views.GetRoot(), home.transform.parent);
            Assert.Same(home, _views.GetOnly<HomeView>());
            // Create both announces the new view and enables it, in that order.
            Assert.Equal(new[] { "created HomeView", "enabled HomeView" }, _signals);
        }

        [Fact]
        public void GetCreatesByDefaultReturnsTheSameViewAndShowsItOnTop()
        {
            // With false, Get only looks up and returns null when none exists, instead of creating
            // one.
            Assert.Null(_views.Get<HomeView>(false));
            Assert.Null(_views.GetOnly<HomeView>());

            HomeView home = _views.Get<HomeView>();
            _views.Create<RoomView>();
            _views.Disable(home);

            Assert.Same(home, _views.Get<HomeView>());
            Assert.True(home.gameObject.activeSelf);
            // Index 1 means the reused view moved above RoomView: Get brings an existing view to
            // the top and re-enables it.
            Assert.Equal(1, home.transform.GetSiblingIndex());
            Assert.Equal("enabled HomeView", _signals[^1]);
        }

        [Fact]
        public void DestroyRemovesTheViewButALockedTypeIsOnlyDisabled()
        {
            HomeView home = _views.Create<HomeView>();
            LoadingView loading = _views.Create<LoadingView>();
            // Locking a type makes a later Destroy of it only disable the view. The log below
            // shows this: the home view is disabled and then destroyed, while the loading view is
            // only disabled.
            _views.Lock<LoadingView>();
            _signals.Clear();

            _views.Destroy<HomeView>();
            _views.Destroy<LoadingView>();

            // Unity's overloaded == reports a destroyed object as null, whereas Assert.Null
            // compares the C# reference.
            Assert.True(home == null);
            Assert.Null(_views.GetOnly<HomeView>());
            Assert.Same(loading, _views.GetOnly<LoadingView>());
            Assert.False(loading.gameObject.activeSelf);
            Assert.Equal(new[] { "disabled HomeView", "destroyed HomeView", "disabled LoadingView" }, _signals);
        }

        [Fact]
        public void AlwaysOnTopViewsStayAboveNewOnesTheLastSetTopmost()
        {
            // The type set always-on-top last stays topmost. LoadingView was set after AlertView,
            // so although AlertView was created later, the order is home 0, alert 1, loading 2.
            _views.SetAlwaysOnTop<AlertView>();
            _views.SetAlwaysOnTop<LoadingView>();
            LoadingView loading = _views.Create<LoadingView>();
            AlertView alert = _views.Create<AlertView>();

            HomeView home = _views.Create<HomeView>();

            Assert.Equal(new[] { 0, 1, 2 }, new[] { home.transform.GetSiblingIndex(), alert.transform.GetSiblingIndex(), loading.transform.GetSiblingIndex() });
        }

        [Fact]
        public void BreadcrumbsShowOnlyTheLastViewAndBackReenablesThePrevious()
        {
            var breadcrumbs = _context.injectionBinder.GetInstance<IBreadcrumbsService>();
            var lengths = new List<int>();
            // Records the breadcrumb count after each update.
            _context.injectionBinder.GetInstance<BreadcrumbsUpdatedSignal>().AddListener(lengths.Add);
            HomeView home = _views.Create<HomeView>();
            RoomView room = _views.Create<RoomView>();

            breadcrumbs.Add(home);
            breadcrumbs.Add(room);
            // Adding a second crumb hides the first: only the last crumb's view is shown.
            Assert.False(home.gameObject.activeSelf);

            Assert.Same(room, breadcrumbs.Pop());
            Assert.True(home.gameObject.activeSelf);
            Assert.Same(home, breadcrumbs.GetLast());
            Assert.True(breadcrumbs.Remove(home));
            // The counts trace the list: adding home gives 1, adding room 2, the pop 1 and the
            // remove 0.
            Assert.Equal(new[] { 1, 2, 1, 0 }, lengths);
        }
    }
}
