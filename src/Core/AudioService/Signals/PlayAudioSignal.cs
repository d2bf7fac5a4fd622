using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.signal.impl;

namespace Assets.Core.AudioService.Signals {
    /// <summary>
    /// Carries a clip and its volume from 0 to 1.
    /// </summary>
    internal class PlayAudioSignal : Signal<AudioClip, float> {

        public PlayAudioSignal() {}

        /// <summary>
        /// Plays the clip at full volume.
        /// </summary>
        public void Dispatch(AudioClip clip) {
            Dispatch(clip, 1f);
        }
    }
}
