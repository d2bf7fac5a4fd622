// Stand-in for DOTween's tweens (Tween, Tweener, Sequence): they run on the frame loop over their duration in real time; ease is ignored.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { InBack, InOutSine, InQuad, OutBack, OutCubic }
    public enum LoopType { Yoyo = 1 }   // 0: restart
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float delay, elapsed;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Action onStart, onUpdate, onComplete, onStep;
        internal bool started, killed, nested, unscaled, ticking;
        internal readonly float created = Time.realtimeSinceStartup;

        internal abstract float Duration { get; }
        internal abstract void Begin();
        internal abstract void At(float time);

        internal virtual bool TargetGone => target is Object o && o == null;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (!complete) return;
            if (!started) { started = true; Begin(); }
            At(Duration);
            onComplete?.Invoke();
        }

        // Advances by dt; true once the tween is over (completed or killed).
        internal bool Advance(float dt)
        {
            if (killed) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
                if (killed) return true;
            }
            float d = Duration, t = elapsed - delay;
            bool end = d <= 0 || loops >= 0 && t >= d * Math.Max(loops, 1);
            int loop = end ? Math.Max(loops, 1) - 1 : (int)(t / d);
            while (doneLoops < loop)
            {
                doneLoops++;
                onStep?.Invoke();
                if (killed) return true;
            }
            float local = end ? d : t - loop * d;
            At(loopType == LoopType.Yoyo && loop % 2 == 1 ? d - local : local);
            onUpdate?.Invoke();
            if (!end || killed) return killed;
            killed = true;
            onStep?.Invoke();
            onComplete?.Invoke();
            return true;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;

        // begin reads the start value when the tween starts and gives the setter for a progress from 0 to 1.
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenRunner.Add(this);
        }

        internal override float Duration => duration;
        internal override void Begin() => apply = begin?.Invoke();

        internal override void At(float time)
        {
            if (!TargetGone) apply?.Invoke(duration <= 0 ? 1f : time / duration);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float length;

        internal Sequence() => TweenRunner.Add(this);

        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add((length, t));
            length += t.Duration;
            return this;
        }

        internal override float Duration => length;
        internal override void Begin() { }
        internal override bool TargetGone => items.Count > 0 && items.TrueForAll(i => i.tween.TargetGone);

        // Each appended tween that has begun is set to its point in the sequence, in order.
        internal override void At(float time)
        {
            // Only Begin and At of the appended tweens run here, so their own OnStart, OnUpdate
            // and OnComplete callbacks are never called; DOTween does call the callbacks of nested
            // tweens.
            foreach (var (at, t) in items)
            {
                if (time < at) break;
                if (!t.started) { t.started = true; t.Begin(); }
                t.At(Math.Min(time - at, t.Duration));
            }
        }
    }

    // The hidden object whose Update runs the tweens; made on first use, and the tweens go with it.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner _instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (_instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenRunner>();
            }
            _instance.tweens.Add(t);
        }

        internal static void KillAll(object target, bool complete)
        {
            if (_instance == null) return;
            foreach (Tween t in _instance.tweens.ToArray())
                if (!t.nested && ReferenceEquals(t.target, target)) t.Kill(complete);
        }

        void Update()
        {
            List<Exception> errors = null;
            foreach (Tween t in tweens.ToArray())
            {
                bool over;
                // A tween's first frame counts from when it was made, not from the frame before.
                float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (!t.ticking) { t.ticking = true; dt = Math.Min(dt, Math.Max(0f, Time.unscaledTime - t.created)); }
                try { over = t.nested || t.TargetGone || t.Advance(dt); }
                catch (Exception e) { (errors ??= new List<Exception>()).Add(e); over = t.killed = true; }
                if (over) tweens.Remove(t);
            }
            if (errors != null)
                if (errors.Count == 1) ExceptionDispatchInfo.Capture(errors[0]).Throw();
                else throw new AggregateException(errors);
        }
    }
}
