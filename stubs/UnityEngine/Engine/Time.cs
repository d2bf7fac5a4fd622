// Stand-in for UnityEngine.Time: frame time from the real clock, advanced by Host.Frame.
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Frame clock over a stopwatch: NextFrame derives every value and Clear restarts it; deltaTime
    /// has no cap, unlike Unity's maximumDeltaTime.
    /// </summary>
    public static class Time
    {
        static Stopwatch _clock = Stopwatch.StartNew();
        static float _lastFrame;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;

        internal static void NextFrame()
        {
            float now = realtimeSinceStartup;
            unscaledDeltaTime = now - _lastFrame;
            _lastFrame = now;
            unscaledTime = now;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Clear()
        {
            _clock = Stopwatch.StartNew();
            _lastFrame = time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
