/*
 * Stores audio on one AudioSource with a settable master volume, and registers, fetches and
 * removes clips by name.
 */
using UnityEngine;

namespace Assets.Core.AudioService.Models.Interfaces
{
    internal interface IAudioModel
    {
        AudioSource Source { get; }
        float MasterVolume { get; set; }
        bool RegisterClip(string name, AudioClip clip);
        bool RemoveClip(string name);
        AudioClip GetClip(string name);
    }
}
