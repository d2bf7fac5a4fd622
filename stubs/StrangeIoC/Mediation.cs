// Stand-in for StrangeIoC's mediation: a View finds its context, gets injected, and gets its bound Mediator added beside it.
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.impl;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

namespace Assets.StrangeIoC.scripts.strange.extensions.mediation.api
{
    public interface IView
    {
    }

    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();
    }

    public interface IMediationBinding
    {
        IMediationBinding To<T>();
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.mediation.impl
{
    /// <summary>Registers with the nearest ContextView (itself or a parent) that has a context: in Awake, or in Start when Awake found none
    /// (objects made before they are parented).</summary>
    public class View : MonoBehaviour, IView
    {
        internal readonly List<Mediator> mediators = new List<Mediator>();
        bool _registered;

        protected virtual void Awake() => Register();

        protected virtual void Start()
        {
            if (!_registered) Register();
        }

        protected virtual void OnDestroy()
        {
            foreach (Mediator mediator in mediators) mediator.OnRemove();
        }

        void Register()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (IContextView contextView in t.GetComponents<IContextView>())
                    if (contextView.context is MVCSContext context)
                    {
                        _registered = true;
                        ((MediationBinder)context.mediationBinder).Mediate(this);
                        return;
                    }
        }
    }

    /// <summary>OnEnabled/OnDisabled follow the object's activation once OnRegister has been called.</summary>
    public class Mediator : MonoBehaviour
    {
        internal bool registered;

        public virtual void OnRegister() { }
        public virtual void OnRemove() { }
        public virtual void OnEnabled() { }
        public virtual void OnDisabled() { }

        protected virtual void OnEnable()
        {
            if (registered) OnEnabled();
        }

        protected virtual void OnDisable()
        {
            if (registered) OnDisabled();
        }
    }

    public class MediationBinding : IMediationBinding
    {
        internal Type mediator;

        public IMediationBinding To<T>() { mediator = typeof(T); return this; }
    }

    public class MediationBinder : IMediationBinder
    {
        readonly InjectionBinder _injectionBinder;
        readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();

        public MediationBinder(IInjectionBinder injectionBinder) { _injectionBinder = (InjectionBinder)injectionBinder; }

        public IMediationBinding Bind<T>() => _bindings[typeof(T)] = new MediationBinding();

        /// <summary>Injects the view; adds its bound mediator, injects it (the view under its own type) and calls OnRegister, then OnEnabled
        /// when the view is active and enabled: its OnEnable came before the mediator was there, so the mediator hears its first show.</summary>
        internal void Mediate(View view)
        {
            _injectionBinder.Inject(view);
            if (!_bindings.TryGetValue(view.GetType(), out MediationBinding binding) || binding.mediator == null) return;
            var mediator = (Mediator)view.gameObject.AddComponent(binding.mediator);
            _injectionBinder.Inject(mediator, new Dictionary<Type, object> { { view.GetType(), view } });
            view.mediators.Add(mediator);
            mediator.registered = true;
            mediator.OnRegister();
            if (view.enabled && view.gameObject.activeInHierarchy) mediator.OnEnabled();
        }
    }
}
