/*
 * Base class for pickups. When a collider tagged Player enters its trigger, ApplyBoost adds one to
 * a static counter that every boost subclass shares. It then plays the apply sound, disables this
 * object's collider and starts the sprite fade-out.
 */
using UnityEngine;

using GlobalManagers;
using Utilities;

namespace Game.Boosts 
{
    [RequireComponent(typeof(SpriteFadeOutEffect))]
    public class Boost : MonoBehaviour
    {
        [SerializeField]
        protected AudioClip applyAudioClip;

        private Collider2D thisCollider2D;

        public static int applyedBoostsCount;

        #region MonoBehaviour callbacks

        private void Awake()
        {
            thisCollider2D = GetComponent<Collider2D>();
        }

        private void OnEnable()
        {
            thisCollider2D.enabled = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
                ApplyBoost();
        }

        #endregion

        protected virtual void ApplyBoost()
        {
            applyedBoostsCount++;

            GlobalManagers.AudioManager.instance.PlayOneShot(applyAudioClip);
            // Disabling the collider stops a second pickup while the sprite fades, and OnEnable
            // turns it back on whenever the object is enabled again.
            thisCollider2D.enabled = false;
            GetComponent<SpriteFadeOutEffect>().ApplyEffect();
        }
    }
}
