/*
 * Scene component that holds the game's audio clips, assigned in the Inspector, and publishes
 * itself through the static Instance so that code such as AdminViewMediator can read clips like
 * Click.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Game.Scripts
{
    internal class Sounds : MonoBehaviour
    {
        public static Sounds Instance 
        {
            get;
            private set;
        }

        public AudioClip Canak;
        public AudioClip Chat;
        public AudioClip Click;
        public AudioClip Start;
        public AudioClip Timer;
        public AudioClip Vibration;
        public AudioClip Win;
        public AudioClip Lose; 
        public AudioClip Reward; 
        public AudioClip FortuneWheel; 

        [UsedImplicitly]
        private void Awake()
        {
            // Instance stays null until Awake runs, and a later Sounds object replaces it.
            Instance = this;
        }
    }
}
