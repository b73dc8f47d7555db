using System;
using UnityEngine;

using Utilities;

namespace Game
{
    /// <summary>
    /// A pickup on the road that the car collects by driving through it.
    /// </summary>
    [RequireComponent(typeof(VisibilityTrigger))]
    public class DriftPointController : MonoBehaviour
    {
        public static Action onDriftPointPick;

        private Collider2D thisCollider;

        #region MonoBehaviour callbacks

        private void Awake()
        {
            thisCollider = GetComponent<Collider2D>();
            GetComponent<VisibilityTrigger>().onBecameInvisible += Disable;
        }

        private void OnEnable()
        {
            thisCollider.enabled = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                // Off while it fades out, so it is picked once; OnEnable turns it back on.
                thisCollider.enabled = false;

                GetComponent<SpriteFadeOutEffect>().ApplyEffect();

                if (onDriftPointPick != null)
                    onDriftPointPick();
            }
        }

        #endregion

        private void Disable() => gameObject.SetActive(false);
    }
}
