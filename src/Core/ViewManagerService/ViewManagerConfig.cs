/*
 * Registers the view manager's parts with the StrangeIoC injection binder. Each of the six view
 * signals, the breadcrumbs service and the view manager service gets one shared instance. Because
 * the signals are singletons, the service dispatching a signal and every class injecting it to
 * listen hold the same object. None of these bindings is marked cross-context, unlike the share
 * service.
 */
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.Core.ViewManagerService.Signals;
using Assets.Core.ViewManagerService.Services;
using Assets.Core.ViewManagerService.Services.Interfaces;

namespace Assets.Core.ViewManagerService {
    internal class ViewManagerConfig {

        public ViewManagerConfig() {}

        public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder) {
            injectionBinder.Bind<BreadcrumbsUpdatedSignal>().ToSingleton();
            injectionBinder.Bind<ViewCreatedSignal>().ToSingleton();
            injectionBinder.Bind<ViewDestroyedSignal>().ToSingleton();
            injectionBinder.Bind<ViewDisabledSignal>().ToSingleton();
            injectionBinder.Bind<ViewEnabledSignal>().ToSingleton();
            injectionBinder.Bind<ViewRootChangedSignal>().ToSingleton();

            injectionBinder.Bind<IBreadcrumbsService>().To<BreadcrumbsService>().ToSingleton();
            injectionBinder.Bind<IViewManagerService>().To<Service>().ToSingleton();
        }
    }
}
