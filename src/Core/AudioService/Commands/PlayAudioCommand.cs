using UnityEngine;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Core.AudioService.Models.Interfaces;

namespace Assets.Core.AudioService.Commands {
    /// <summary>
    /// Plays the clip once over whatever the source is playing, scaled by the master volume, so a
    /// master volume of 0 mutes every sound.
    /// </summary>
    internal class PlayAudioCommand : Command {

        [Inject]
        public AudioClip Clip {get; set;}

        [Inject]
        public float Volume {get; set;}

        [Inject]
        public IAudioModel AudioModel {get; set;}

        public PlayAudioCommand() {}

        public override void Execute() {
            AudioModel.Source.PlayOneShot(Clip, Volume * AudioModel.MasterVolume);
        }
    }
}
