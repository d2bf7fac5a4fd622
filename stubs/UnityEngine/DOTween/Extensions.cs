// Stand-in for DOTween's entry points (DOTween, DOVirtual) and the tween settings and shortcut extensions the scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        // The callback runs at the end of each loop.
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true) =>
            new Tweener(null, delay, null) { onStep = callback, unscaled = ignoreTimeScale };

        public static Tweener Float(float from, float to, float duration, Action<float> onVirtualUpdate) =>
            new Tweener(null, duration, () => p => onVirtualUpdate(from + (to - from) * p));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, Action action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        static Tweener To<T>(Component target, float duration, Func<T> get, Func<T, T, float, T> lerp, T end, Action<T> set) =>
            new Tweener(target, duration, () => { T from = get(); return p => set(lerp(from, end, p)); });

        static Vector2 Lerp(Vector2 a, Vector2 b, float p) => a + (b - a) * p;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static float Shortest(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

        // Fast turns each angle the short way; FastBeyond360 goes the whole way to the given angles.
        static Func<Vector3, Vector3, float, Vector3> Turn(RotateMode mode) => (a, b, p) => mode == RotateMode.FastBeyond360
            ? Lerp(a, b, p)
            : a + new Vector3(Shortest(b.x - a.x), Shortest(b.y - a.y), Shortest(b.z - a.z)) * p;

        static Vector3 Jitter(float x, float y, float z) =>
            new Vector3(x * (float)(random.NextDouble() * 2 - 1), y * (float)(random.NextDouble() * 2 - 1), z * (float)(random.NextDouble() * 2 - 1));

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition, Lerp, endValue, v => target.anchoredPosition = v);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition.x, Lerp, endValue, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition.y, Lerp, endValue, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y));

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, duration, () => target.sizeDelta, Lerp, endValue, v => target.sizeDelta = v);

        // Moves by random offsets that die down, and ends where it started.
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90) =>
            new Tweener(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                // vibrato and randomness are ignored here. Each frame takes a fresh offset within
                // plus or minus strength on x and y, scaled by the part of the tween still left.
                // DOTween uses vibrato for how many shakes there are and randomness for how much
                // their direction varies.
                return p => target.anchoredPosition = p >= 1 ? start : start + (Vector2)Jitter(strength, strength, 0) * (1 - p);
            });

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato) =>
            new Tweener(target, duration, () =>
            {
                Vector3 start = target.localRotation.eulerAngles;
                // vibrato is ignored here in the same way, whereas DOTween uses it for the number
                // of shakes.
                return p => target.localRotation = Quaternion.Euler(p >= 1 ? start : start + Jitter(strength.x, strength.y, strength.z) * (1 - p));
            });

        public static Tweener DOMinSize(this LayoutElement target, Vector2 endValue, float duration) =>
            To(target, duration, () => new Vector2(target.minWidth, target.minHeight), Lerp, endValue, v => { target.minWidth = v.x; target.minHeight = v.y; });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, duration, () => target.alpha, Lerp, endValue, a => target.alpha = a);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            To(target, duration, () => target.color.a, Lerp, endValue, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale, Lerp, endValue, v => target.localScale = v);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(target, duration, () => target.rotation.eulerAngles, Turn(mode), endValue, v => target.rotation = Quaternion.Euler(v));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(target, duration, () => target.localRotation.eulerAngles, Turn(mode), endValue, v => target.localRotation = Quaternion.Euler(v));

        // Stops the tweens made on this object; with complete they first jump to their end.
        public static void DOKill(this Component target, bool complete = false) => TweenRunner.KillAll(target, complete);
    }
}
