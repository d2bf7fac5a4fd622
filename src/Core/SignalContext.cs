using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using Assets.Core.Signals;

namespace Assets.Core {
    /// <summary>
    /// Context base whose commands are bound to signals. Subclasses extend the binding of
    /// ContextStartedSignal made here; the signal is dispatched when the context launches.
    /// </summary>
    public class SignalContext : MVCSContext {

        public SignalContext(MonoBehaviour view) : base(view) {}

        public SignalContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) {}

        protected override void addCoreComponents() {
            base.addCoreComponents();
            commandBinder = new SignalCommandBinder(injectionBinder);
        }

        protected override void mapBindings() {
            base.mapBindings();
            commandBinder.Bind<ContextStartedSignal>();
        }

        public override void Launch() {
            injectionBinder.GetInstance<ContextStartedSignal>().Dispatch();
        }
    }
}
