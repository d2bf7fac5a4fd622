// Stand-in for UnityEngine.PlayerPrefs: a JSON file of keys and values, whose path is a setting (so tests and two players each have their own).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keys are held in a dictionary of JSON values that is reloaded whenever FilePath changes;
    /// each set, and each delete of a present key, rewrites the whole file at once, where Unity
    /// writes only on Save or on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static string _path;
        static string _loadedFrom;
        static Dictionary<string, JsonElement> _values;

        /// <summary>The prefs file; null means the UNITY_PLAYERPREFS environment variable, else playerprefs.json in the temp folder.</summary>
        public static string FilePath
        {
            get => _path ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "playerprefs.json");
            set => _path = value;
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(_loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_loadedFrom))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static string GetString(string key) => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        internal static void Clear() { _path = null; _values = null; }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }
}
