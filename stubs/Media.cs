// Stand-in for Unity's audio, particles and animation (UnityEngine): AudioClip, AudioSource that
// prints what plays, ParticleSystem that only keeps whether it plays, Animator that keeps its
// triggers and integers and moves the screens that its controller's states show.
using System.Collections.Generic;
using System.Linq;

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
        private readonly List<(string parameter, int value, CanvasGroup[] shown)> screenStates = new List<(string, int, CanvasGroup[])>();

        public void SetTrigger(string name) => triggers[name] = GetTriggerCount(name) + 1;

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
            MoveScreens(name);
        }

        /// <summary>
        /// Not Unity's: stands for the controller asset's states that move screens. While the integer
        /// has that value, these canvas groups are on screen and the other groups that its states name
        /// are faded out and let clicks through; an integer not yet set is 0.
        /// </summary>
        public void AddScreenState(string parameter, int value, params CanvasGroup[] shown)
        {
            screenStates.Add((parameter, value, shown));
            MoveScreens(parameter);
        }

        private void MoveScreens(string parameter)
        {
            int value = integers.TryGetValue(parameter, out int set) ? set : 0;
            var states = screenStates.Where(s => s.parameter == parameter).ToList();
            foreach (CanvasGroup group in states.SelectMany(s => s.shown))
            {
                bool shown = states.Any(s => s.value == value && s.shown.Contains(group));
                group.alpha = shown ? 1f : 0f;
                group.blocksRaycasts = shown;
            }
        }

        public int GetTriggerCount(string name) => triggers.TryGetValue(name, out int count) ? count : 0;
    }
}
