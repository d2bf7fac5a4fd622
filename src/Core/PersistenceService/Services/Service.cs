/*
 * Passes each call straight to Unity's PlayerPrefs, so the values are shared by every instance and
 * kept between runs once saved. A missing key gives PlayerPrefs' default rather than null, so
 * callers use HasKey to tell a missing key from a stored value.
 */
using UnityEngine;
using Assets.Core.PersistenceService.Services.Interfaces;

namespace Assets.Core.PersistenceService.Services {
    /// <summary>
    /// Keeps the values in the engine's PlayerPrefs.
    /// </summary>
    internal class Service : IPersistenceService {

        public Service() {}

        public bool HasKey(string key) {
            return PlayerPrefs.HasKey(key);
        }

        public void DeleteKey(string key) {
            PlayerPrefs.DeleteKey(key);
        }

        public string GetString(string key) {
            return PlayerPrefs.GetString(key);
        }

        public void SetString(string key, string value) {
            PlayerPrefs.SetString(key, value);
        }

        public int GetInt(string key, int defaultValue) {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value) {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// Until Save is called, Unity writes prefs to disk on its own only when the application
        /// quits normally.
        /// </summary>
        public void Save() {
            PlayerPrefs.Save();
        }
    }
}
