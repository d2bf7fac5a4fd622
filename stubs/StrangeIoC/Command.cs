// Stand-in for StrangeIoC's commands and signal command binder: a bound signal's dispatch creates, injects and runs its commands.
using System;
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.command.api;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
using Assets.StrangeIoC.scripts.strange.extensions.injector.impl;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.StrangeIoC.scripts.strange.extensions.command.api
{
    public interface ICommandBinder
    {
        ICommandBinding Bind<T>();
        ICommandBinding GetBinding<T>();
    }

    public interface ICommandBinding
    {
        ICommandBinding To<T>();
        ICommandBinding InSequence();
        ICommandBinding Once();
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.command.impl
{
    public abstract class Command
    {
        internal bool retained, failed, released;
        internal Action onReleased;

        public abstract void Execute();

        /// <summary>Keeps the command alive after Execute; in a sequence the next command waits for Release.</summary>
        public void Retain() => retained = true;

        public void Release()
        {
            if (released) return;
            released = true;
            retained = false;
            onReleased?.Invoke();
        }

        /// <summary>In a sequence, the commands after this one do not run.</summary>
        public void Fail() => failed = true;
    }

    public class CommandBinding : ICommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal bool sequence, once;

        public ICommandBinding To<T>() { commands.Add(typeof(T)); return this; }
        public ICommandBinding InSequence() { sequence = true; return this; }
        public ICommandBinding Once() { once = true; return this; }
    }

    /// <summary>Binds signals to commands. The signal is the instance the injection binder gives for its type (bound here as a singleton when nothing is);
    /// each command gets the dispatched values injected by the signal's declared payload types.</summary>
    public class SignalCommandBinder : ICommandBinder
    {
        readonly InjectionBinder _injectionBinder;
        readonly Dictionary<Type, CommandBinding> _bindings = new Dictionary<Type, CommandBinding>();

        public SignalCommandBinder(IInjectionBinder injectionBinder) { _injectionBinder = (InjectionBinder)injectionBinder; }

        public ICommandBinding GetBinding<T>() => _bindings.TryGetValue(typeof(T), out CommandBinding b) ? b : null;

        public ICommandBinding Bind<T>()
        {
            if (_bindings.TryGetValue(typeof(T), out CommandBinding existing)) return existing;
            if (_injectionBinder.GetBinding<T>() == null) _injectionBinder.Bind<T>().ToSingleton();
            var signal = (BaseSignal)(object)_injectionBinder.GetInstance<T>();
            Type[] types = PayloadTypes(typeof(T));
            var binding = new CommandBinding();
            _bindings[typeof(T)] = binding;
            Action<object[]> listener = null;
            listener = payload =>
            {
                if (binding.once)
                {
                    signal.RemoveRaw(listener);
                    _bindings.Remove(typeof(T));
                }
                var given = new Dictionary<Type, object>();
                // When two payload values share a type, the later one silently replaces the
                // earlier here, while StrangeIoC throws a SignalException for the conflicting
                // values.
                for (int i = 0; i < types.Length; i++) given[types[i]] = payload[i];
                Run(binding, binding.commands.ToArray(), 0, given);
            };
            signal.AddRaw(listener);
            return binding;
        }

        void Run(CommandBinding binding, Type[] commands, int from, Dictionary<Type, object> given)
        {
            for (int i = from; i < commands.Length; i++)
            {
                var command = (Command)Activator.CreateInstance(commands[i], true);
                _injectionBinder.Inject(command, given);
                command.Execute();
                if (!binding.sequence) continue;
                if (command.failed) return;
                if (command.retained)
                {
                    int next = i + 1;
                    command.onReleased = () => { if (!command.failed) Run(binding, commands, next, given); };
                    return;
                }
            }
        }

        static Type[] PayloadTypes(Type signalType)
        {
            for (Type t = signalType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.BaseType == typeof(BaseSignal)) return t.GetGenericArguments();
            return Type.EmptyTypes;
        }
    }
}
