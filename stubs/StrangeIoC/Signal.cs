// Stand-in for StrangeIoC's signals: typed events with listeners, one-shot listeners and a hook for the command binder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.StrangeIoC.scripts.strange.extensions.signal.impl
{
    public abstract class BaseSignal
    {
        class Entry { public Delegate listener; public Action<object[]> raw; public bool once; }

        readonly List<Entry> _entries = new List<Entry>();

        protected void Add(Delegate listener, bool once)
        {
            if (_entries.Exists(e => Equals(e.listener, listener))) return;
            _entries.Add(new Entry { listener = listener, once = once });
        }

        protected void Remove(Delegate listener) => _entries.RemoveAll(e => Equals(e.listener, listener));

        // The command binder's listener: gets the payload as objects.
        internal void AddRaw(Action<object[]> raw) => _entries.Add(new Entry { raw = raw });

        internal void RemoveRaw(Action<object[]> raw) => _entries.RemoveAll(e => e.raw == raw);

        /// <summary>Calls the listeners present when the dispatch starts, in the order they were added, and the command binder's
        /// after them (LoginWithSmartFoxCommand reads the LoginService.Info that a listener of the same signal sets).</summary>
        protected void Fire(object[] payload, Action<Delegate> call)
        {
            foreach (Entry e in _entries.OrderBy(x => x.raw != null).ToArray())
            {
                if (e.once) _entries.Remove(e);
                if (e.raw != null) e.raw(payload);
                else call(e.listener);
            }
        }
    }

    public class Signal : BaseSignal
    {
        public void AddListener(Action callback) => Add(callback, false);
        public void AddOnce(Action callback) => Add(callback, true);
        public void RemoveListener(Action callback) => Remove(callback);
        public void Dispatch() => Fire(new object[0], l => ((Action)l)());
    }

    public class Signal<T> : BaseSignal
    {
        public void AddListener(Action<T> callback) => Add(callback, false);
        public void AddOnce(Action<T> callback) => Add(callback, true);
        public void RemoveListener(Action<T> callback) => Remove(callback);
        public void Dispatch(T a) => Fire(new object[] { a }, l => ((Action<T>)l)(a));
    }

    public class Signal<T, U> : BaseSignal
    {
        public void AddListener(Action<T, U> callback) => Add(callback, false);
        public void RemoveListener(Action<T, U> callback) => Remove(callback);
        public void Dispatch(T a, U b) => Fire(new object[] { a, b }, l => ((Action<T, U>)l)(a, b));
    }

    public class Signal<T, U, V> : BaseSignal
    {
        public void AddListener(Action<T, U, V> callback) => Add(callback, false);
        public void RemoveListener(Action<T, U, V> callback) => Remove(callback);
        public void Dispatch(T a, U b, V c) => Fire(new object[] { a, b, c }, l => ((Action<T, U, V>)l)(a, b, c));
    }

    public class Signal<T, U, V, W> : BaseSignal
    {
        public void AddListener(Action<T, U, V, W> callback) => Add(callback, false);
        public void RemoveListener(Action<T, U, V, W> callback) => Remove(callback);
        public void Dispatch(T a, U b, V c, W d) => Fire(new object[] { a, b, c, d }, l => ((Action<T, U, V, W>)l)(a, b, c, d));
    }
}
