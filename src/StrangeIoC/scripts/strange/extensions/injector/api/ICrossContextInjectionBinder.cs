/*
 * An injection binder and instance provider that also holds a settable CrossContextBinder.
 */
using Assets.StrangeIoC.scripts.strange.framework.api;

namespace Assets.StrangeIoC.scripts.strange.extensions.injector.api
{
    public interface ICrossContextInjectionBinder : IInjectionBinder, IInstanceProvider
    {
        IInjectionBinder CrossContextBinder { get; set; }
    }
}
