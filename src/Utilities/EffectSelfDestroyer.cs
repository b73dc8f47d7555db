/*
 * Destroys its GameObject after the attached particle system's main duration, counted from Start.
 */
using UnityEngine;

namespace Utilities
{
    [RequireComponent(typeof(ParticleSystem))]
    public class EffectSelfDestroyer : MonoBehaviour
    {
        void Start()
        {
            Destroy(gameObject, GetComponent<ParticleSystem>().main.duration);
        }
    }
}
