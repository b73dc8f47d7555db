/*
 * Switches audio on game state changes: Menu starts a randomly chosen gameplay track and GameOver
 * plays a one-shot clip, while other states leave the music as is.
 */
using UnityEngine;

namespace GlobalManagers
{
    public class MusicManager : Utilities.GameStateChangeListener
    {
        [SerializeField] private AudioClip menuTrack;
        [SerializeField] private AudioClip[] gameplayTracks;
        [SerializeField] private AudioClip gameOverAudioClip;

        void Awake()
        {
            base.Awake();
        }

        protected override void OnGameStateChange(Utilities.GameState gameState)
        {
            switch (gameState)
            {
                case Utilities.GameState.Menu:
                    // Random.Range with ints excludes the upper bound, so the index stays within
                    // 0..Length-1.
                    AudioManager.instance.PlayMusic(gameplayTracks[Random.Range(0, gameplayTracks.Length)]);
                    break;

                case Utilities.GameState.GameOver:
                    AudioManager.instance.PlayOneShot(gameOverAudioClip);
                    break;

                default:
                    break;
            }
        }

        void PlayMenuMusic()
        {
            AudioManager.instance.PlayMusic(menuTrack);
        }
    }
}
