/*
 * Collectible that, when an object tagged Player enters its trigger, adds coinsAmount to the
 * currency, fades its sprite, plays a sound, spawns a HUD pick effect and raises the static
 * onDollarPick event. Like the barrier, it deactivates itself once it becomes invisible.
 */
using System;
using UnityEngine;
using GlobalManagers;
using Utilities;
using UI;

namespace Game
{

    public class DollarController : MonoBehaviour
    {
        [SerializeField] private int coinsAmount;
        [SerializeField] private AudioClip pickAudioClip;

        private Collider2D thisCollider;

        public static Action onDollarPick;

        private void Awake()
        {
            thisCollider = GetComponent<Collider2D>();
            GetComponent<VisibilityTrigger>().onBecameInvisible += Disable;
        }

        private void OnEnable()
        {
            // Restores the collider that a pickup turned off, so a re-enabled dollar can be
            // collected again.
            thisCollider.enabled = true;
        }

        private void Disable() => gameObject.SetActive(false);

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                // Turned off first so no further trigger contacts can pay out again while the fade
                // effect runs.
                thisCollider.enabled = false;

                GameCurrencyManager.instance.CurrencyAmount += coinsAmount;
                GetComponent<SpriteFadeOutEffect>().ApplyEffect(true);
                AudioManager.instance.PlayOneShot(pickAudioClip, 1f);
                HUDManager.instance.InstantiateDollarPickEffect(coinsAmount);

                onDollarPick?.Invoke();
            }
        }
    }
}
