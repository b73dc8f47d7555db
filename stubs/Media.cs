// Stand-in for Unity's audio, particles and animation (UnityEngine): AudioClip, AudioSource that
// prints what plays, ParticleSystem that only keeps whether it plays, Animator that keeps its
// triggers and integers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        public void Play()
        {
            if (!mute && clip != null)
                Debug.Log("[audio] " + (loop ? "music " : "play ") + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null)
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
            else if (!mute)
                Debug.Log("[audio] sound " + oneShot.name);
        }
    }

    public class ParticleSystem : Component
    {
        internal float duration = 1f;

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>How many times each trigger was set, and each integer's value.</summary>
        public readonly Dictionary<string, int> triggers = new Dictionary<string, int>();
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetTrigger(string name) => triggers[name] = GetTriggerCount(name) + 1;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetTriggerCount(string name) => triggers.TryGetValue(name, out int count) ? count : 0;
    }
}
