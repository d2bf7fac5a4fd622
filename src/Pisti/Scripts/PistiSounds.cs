/*
 * Holds four Pisti audio clips set in the Inspector; Awake stores the component in the static
 * Instance, so the most recently awakened copy wins.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Pisti.Scripts
{
    internal class PistiSounds : MonoBehaviour
    {
        public AudioClip CardDeal;
        public AudioClip CardPlay;
        public AudioClip CardSweep;
        public AudioClip Pisti;

        public static PistiSounds Instance { get; private set; }

        [UsedImplicitly]
        private void Awake()
        {
            Instance = this;
        }
    }
}
