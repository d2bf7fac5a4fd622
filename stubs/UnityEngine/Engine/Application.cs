// Stand-in for UnityEngine's Application, Screen, Input and the enums around them; the host sets what a device would report.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, WebGLPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Turkish }
    public enum ThreadPriority { BelowNormal, Normal, High }
    public enum KeyCode { Return, KeypadEnter }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier => "com.example.pisti";
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), identifier)).FullName;
        /// <summary>Settable by the host and tests; the default is a non-WebGL player.</summary>
        public static RuntimePlatform platform { get; set; }
        /// <summary>Settable by the host and tests; the default is reachable.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal static void Clear()
        {
            targetFrameRate = -1;
            platform = RuntimePlatform.Android;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>Settable by the host and tests.</summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    // No keyboard, and no pointer unless a test sets one: the host clicks through the UI stand-ins instead.
    public static class Input
    {
        /// <summary>Settable by tests; the default is the screen's corner.</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>Settable by tests: the left button is held.</summary>
        public static bool mouseButtonHeld { get; set; }
        public static bool GetMouseButton(int button) => button == 0 && mouseButtonHeld;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetButtonDown(string buttonName) => false;
    }
}
