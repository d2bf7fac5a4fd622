using System.Collections.Generic;
using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.context.api;
using Assets.Core.AudioService.Models.Interfaces;

namespace Assets.Core.AudioService.Models {
    /// <summary>
    /// Holds the clips by name and the one AudioSource, on a child of the context view.
    /// </summary>
    internal class AudioModel : IAudioModel {

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView {get; set;}

        public AudioSource Source {get; private set;}

        public float MasterVolume {get; set;}

        private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

        public AudioModel() {
            MasterVolume = 1f;
        }

        [PostConstruct]
        public void PostConstruct() {
            GameObject go = new GameObject("AudioSource");
            go.transform.SetParent(ContextView.transform, false);
            Source = go.AddComponent<AudioSource>();
        }

        /// <summary>
        /// A name already taken keeps its clip, and the call returns false.
        /// </summary>
        public bool RegisterClip(string name, AudioClip clip) {
            if (_clips.ContainsKey(name)) {
                return false;
            }

            _clips.Add(name, clip);
            return true;
        }

        public bool RemoveClip(string name) {
            return _clips.Remove(name);
        }

        public AudioClip GetClip(string name) {
            AudioClip clip;
            _clips.TryGetValue(name, out clip);
            return clip;
        }
    }
}
