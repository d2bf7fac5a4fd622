// Stand-in for StrangeIoC's injector: binds types (or names) to types, singletons or values and injects [Inject] properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.StrangeIoC.scripts.strange.framework.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;

namespace Assets.StrangeIoC.scripts.strange.framework.api
{
    public interface IInstanceProvider
    {
        T GetInstance<T>(object name = null);
        object GetInstance(Type key, object name = null);
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.injector.api
{
    public interface IInjectionBinder : IInstanceProvider
    {
        IInjectionBinding Bind<T>();
        IInjectionBinding GetBinding<T>(object name = null);
        void Unbind<T>(object name = null);
    }

    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();
        IInjectionBinding ToSingleton();
        IInjectionBinding ToValue(object value);
        IInjectionBinding ToName(object name);
        IInjectionBinding CrossContext();
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        internal readonly InjectionBinder owner;
        internal readonly Type key;
        internal object name, value;
        internal Type concrete;
        internal bool singleton, hasValue;

        internal InjectionBinding(InjectionBinder owner, Type key) { this.owner = owner; this.key = key; concrete = key; }

        public IInjectionBinding To<T>() { concrete = typeof(T); return this; }
        public IInjectionBinding ToSingleton() { singleton = true; return this; }
        public IInjectionBinding ToValue(object value) { this.value = value; hasValue = true; return this; }
        public IInjectionBinding ToName(object name) { this.name = name; return this; }

        /// <summary>Moves the binding to the binder shared by every context; its instance is still made and injected by this context.</summary>
        public IInjectionBinding CrossContext()
        {
            owner.bindings.Remove(this);
            ((InjectionBinder)owner.CrossContextBinder).bindings.Add(this);
            return this;
        }
    }

    /// <summary>Looks up its own bindings first, then the cross-context ones. An injection nothing is bound to throws.</summary>
    public class InjectionBinder : ICrossContextInjectionBinder
    {
        internal readonly List<InjectionBinding> bindings = new List<InjectionBinding>();

        public IInjectionBinder CrossContextBinder { get; set; }

        public IInjectionBinding Bind<T>()
        {
            var binding = new InjectionBinding(this, typeof(T));
            bindings.Add(binding);
            return binding;
        }

        public IInjectionBinding GetBinding<T>(object name = null) => Find(typeof(T), name);

        public void Unbind<T>(object name = null) => bindings.RemoveAll(b => b.key == typeof(T) && Equals(b.name, name));

        public T GetInstance<T>(object name = null) => (T)GetInstance(typeof(T), name);

        public object GetInstance(Type key, object name = null)
        {
            // An unbound key throws InvalidOperationException in this stub, while StrangeIoC
            // throws its own InjectionException.
            InjectionBinding binding = Find(key, name)
                ?? throw new InvalidOperationException("Nothing is bound to " + key.FullName + (name == null ? "" : " named " + name));
            if (binding.hasValue) return binding.value;
            if (binding.singleton && binding.value != null) return binding.value;
            // Only a parameterless constructor, public or not, is used here, so constructor
            // parameters are never injected, while StrangeIoC picks a constructor and injects its
            // parameters.
            object instance = Activator.CreateInstance(binding.concrete, true);
            if (binding.singleton) binding.value = instance;
            binding.owner.Inject(instance);
            return instance;
        }

        InjectionBinding Find(Type key, object name)
        {
            for (int i = bindings.Count - 1; i >= 0; i--)
                if (bindings[i].key == key && Equals(bindings[i].name, name)) return bindings[i];
            return (CrossContextBinder as InjectionBinder)?.Find(key, name);
        }

        /// <summary>Sets every [Inject] property; an unnamed one whose type is in <paramref name="given"/> takes that value. Then calls the [PostConstruct] methods.</summary>
        internal void Inject(object target, IDictionary<Type, object> given = null)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (PropertyInfo p in target.GetType().GetProperties(all))
            {
                var attr = p.GetCustomAttribute<global::Inject>();
                if (attr == null) continue;
                object value = null;
                if (attr.name != null || given == null || !given.TryGetValue(p.PropertyType, out value))
                    value = GetInstance(p.PropertyType, attr.name);
                p.SetValue(target, value);
            }
            foreach (MethodInfo m in target.GetType().GetMethods(all))
                if (m.IsDefined(typeof(global::PostConstruct))) ((Action)m.CreateDelegate(typeof(Action), target))();
        }
    }
}
