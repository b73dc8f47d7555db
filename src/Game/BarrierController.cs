/*
 * Barrier that deactivates itself once its VisibilityTrigger reports it invisible, and on every
 * enable randomly shows or hides its attached dollars object.
 */
using UnityEngine;
using Utilities;

namespace Game
{
    [RequireComponent(typeof(VisibilityTrigger))]
    public class BarrierController : MonoBehaviour
    {
        [SerializeField] private GameObject dollars;

        protected Vector2 movementRange;

        private void Awake()
        {
            GetComponent<VisibilityTrigger>().onBecameInvisible += Disable;
        }

        protected void OnEnable()
        {
            // Random.value lies in 0 to 1, so the dollars appear about half the time.
            dollars.SetActive(Random.value > 0.5f);
        }

        private void Disable() => gameObject.SetActive(false);
    }
}
