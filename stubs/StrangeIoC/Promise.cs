// Stand-in for StrangeIoC's promises: Then on success, Fail on a reported exception, Finally after either; late listeners are called at once.
using System;
using System.Collections.Generic;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.StrangeIoC.scripts.strange.extensions.promise.api
{
    public interface IBasePromise
    {
        IBasePromise Fail(Action<Exception> listener);
        IBasePromise Finally(Action listener);
        void ReportFail(Exception exception);
        void RemoveAllListeners();
    }

    public interface IPromise : IBasePromise
    {
        IPromise Then(Action listener);
    }

    public interface IPromise<T> : IBasePromise
    {
        IPromise<T> Then(Action<T> listener);
        void Dispatch(T t);
    }

    public interface IPromise<T, U> : IBasePromise
    {
        IPromise<T, U> Then(Action<T, U> listener);
    }

    public interface IPromise<T, U, V, W> : IBasePromise
    {
        IPromise<T, U, V, W> Then(Action<T, U, V, W> listener);
    }
}

namespace Assets.StrangeIoC.scripts.strange.extensions.promise.impl
{
    /// <summary>Settles once: a second Dispatch or ReportFail does nothing.</summary>
    public abstract class BasePromise : IBasePromise
    {
        enum State { Pending, Resolved, Failed }

        State _state;
        Exception _error;
        readonly List<Delegate> _thens = new List<Delegate>();
        readonly List<Action<Exception>> _fails = new List<Action<Exception>>();
        readonly List<Action> _finallies = new List<Action>();

        public IBasePromise Fail(Action<Exception> listener)
        {
            if (_state == State.Failed) listener(_error);
            else if (_state == State.Pending) _fails.Add(listener);
            return this;
        }

        public IBasePromise Finally(Action listener)
        {
            if (_state != State.Pending) listener();
            else _finallies.Add(listener);
            return this;
        }

        public void ReportFail(Exception exception)
        {
            if (_state != State.Pending) return;
            _state = State.Failed;
            _error = exception;
            foreach (Action<Exception> listener in _fails.ToArray()) listener(exception);
            Settle();
        }

        public void RemoveAllListeners()
        {
            _thens.Clear();
            _fails.Clear();
            _finallies.Clear();
        }

        protected abstract void Call(Delegate then);

        protected void AddThen(Delegate then)
        {
            if (_state == State.Resolved) Call(then);
            else if (_state == State.Pending) _thens.Add(then);
        }

        protected void Resolve(Action keepValues)
        {
            if (_state != State.Pending) return;
            _state = State.Resolved;
            keepValues();
            foreach (Delegate then in _thens.ToArray()) Call(then);
            Settle();
        }

        void Settle()
        {
            foreach (Action listener in _finallies.ToArray()) listener();
            RemoveAllListeners();
        }
    }

    public class Promise : BasePromise, IPromise
    {
        public IPromise Then(Action listener) { AddThen(listener); return this; }
        public void Dispatch() => Resolve(() => { });
        protected override void Call(Delegate then) => ((Action)then)();
    }

    public class Promise<T> : BasePromise, IPromise<T>
    {
        T _t;

        public IPromise<T> Then(Action<T> listener) { AddThen(listener); return this; }
        public void Dispatch(T t) => Resolve(() => _t = t);
        protected override void Call(Delegate then) => ((Action<T>)then)(_t);
    }

    public class Promise<T, U> : BasePromise, IPromise<T, U>
    {
        T _t;
        U _u;

        public IPromise<T, U> Then(Action<T, U> listener) { AddThen(listener); return this; }
        public void Dispatch(T t, U u) => Resolve(() => { _t = t; _u = u; });
        protected override void Call(Delegate then) => ((Action<T, U>)then)(_t, _u);
    }

    public class Promise<T, U, V, W> : BasePromise, IPromise<T, U, V, W>
    {
        T _t;
        U _u;
        V _v;
        W _w;

        public IPromise<T, U, V, W> Then(Action<T, U, V, W> listener) { AddThen(listener); return this; }
        public void Dispatch(T t, U u, V v, W w) => Resolve(() => { _t = t; _u = u; _v = v; _w = w; });
        protected override void Call(Delegate then) => ((Action<T, U, V, W>)then)(_t, _u, _v, _w);
    }
}
