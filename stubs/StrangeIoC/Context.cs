// Stand-in for StrangeIoC's contexts: the first context, its children sharing its cross-context bindings, and the ContextView they hang on.
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.impl;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;

namespace Assets.StrangeIoC.scripts.strange.extensions.context.api
{
    public interface IContext
    {
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.context.impl
{
    /// <summary>Unless the flags say otherwise, the constructor maps the bindings and launches.</summary>
    public class Context : IContext
    {
        /// <summary>The context made while none was alive; every later one is its child. Cleared when its ContextView is destroyed.</summary>
        public static Context firstContext;

        protected readonly MonoBehaviour contextView;

        public Context(MonoBehaviour view) : this(view, ContextStartupFlags.AUTOMATIC) { }

        public Context(MonoBehaviour view, ContextStartupFlags flags)
        {
            if (firstContext == null) firstContext = this;
            contextView = view;
            if (view is IContextView v) v.context = this;
            addCoreComponents();
            if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0) mapBindings();
            if (flags == ContextStartupFlags.AUTOMATIC) Launch();
        }

        protected virtual void addCoreComponents() { }
        protected virtual void mapBindings() { }
        public virtual void Launch() { }
    }

    /// <summary>Binds ContextKeys.CONTEXT_VIEW to the view's GameObject; CrossContext() bindings go to the first context's shared binder.</summary>
    public class CrossContext : Context
    {
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        public CrossContext(MonoBehaviour view) : base(view) { }
        public CrossContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

        protected override void addCoreComponents()
        {
            injectionBinder = new InjectionBinder
            {
                CrossContextBinder = firstContext == this ? new InjectionBinder() : ((CrossContext)firstContext).injectionBinder.CrossContextBinder
            };
            injectionBinder.Bind<GameObject>().ToValue(contextView.gameObject).ToName(ContextKeys.CONTEXT_VIEW);
        }
    }

    /// <summary>Adds the mediation binder; a subclass sets the command binder.</summary>
    public class MVCSContext : CrossContext
    {
        public ICommandBinder commandBinder { get; set; }
        public IMediationBinder mediationBinder { get; set; }

        public MVCSContext(MonoBehaviour view) : base(view) { }
        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            mediationBinder = new MediationBinder(injectionBinder);
        }
    }

    public class ContextView : MonoBehaviour, IContextView
    {
        public IContext context { get; set; }

        protected virtual void OnDestroy()
        {
            if (Context.firstContext == context) Context.firstContext = null;
        }
    }
}
