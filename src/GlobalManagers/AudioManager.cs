/*
 * Routes music and sound effects to two separate AudioSources and keeps one saved mute flag for
 * both. Awake publishes the component as instance, reads "Muted" and applies it at once, so both
 * sources start in the saved state. The IsMuted setter saves and applies in one step. Music swaps
 * in a looping clip, while one-shots overlap on the effects source.
 */
using UnityEngine;

namespace GlobalManagers
{
    /// <summary>
    /// Plays looping music on one source and sound effects on the other; muting is saved.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;

        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioSource effectsSource;

        private bool isMuted;
        public bool IsMuted
        {
            get { return isMuted; }
            set
            {
                isMuted = value;
                PlayerPrefs.SetInt("Muted", isMuted ? 1 : 0);
                ApplyMute();
            }
        }

        private void Awake()
        {
            instance = this;

            // An unset key means unmuted. The field is written directly so that loading does not
            // write the pref back.
            isMuted = PlayerPrefs.HasKey("Muted") && PlayerPrefs.GetInt("Muted") == 1;
            ApplyMute();
        }

        public void PlayMusic(AudioClip clip)
        {
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.Play();
        }

        public void PlayOneShot(AudioClip clip)
        {
            // PlayOneShot layers the clip over whatever the source is already playing instead of
            // replacing it.
            effectsSource.PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip, float volume)
        {
            effectsSource.PlayOneShot(clip, volume);
        }

        private void ApplyMute()
        {
            musicSource.mute = isMuted;
            effectsSource.mute = isMuted;
        }
    }
}
