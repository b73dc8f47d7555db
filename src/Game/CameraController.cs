/*
 * Camera follow that only moves upward. Each frame the target Y is raised to the car's Y plus
 * yOffset but never lowered, and the camera eases toward that target. Target X and Z keep their
 * starting values. Fever-mode particle systems play on the fever start event and stop on the
 * pre-end event, not on the end event.
 */
using UnityEngine;

namespace Game
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] feverModeEffects;

        [SerializeField]
        private Transform carTransform;

        [SerializeField]
        private Transform bottomColliderTransform;

        [SerializeField]
        private float yOffset;

        [SerializeField]
        private float moveLerpSpeed;

        private Transform thisTransform;
        private Vector3 targetPosition;

        #region MonoBehaviour callbacks

        private void Awake()
        {
            thisTransform = transform;
            targetPosition = thisTransform.position;

            FeverModeController.onFeverModeStart += EnableFeverModeEffect;
            FeverModeController.onFeverModePreEnd += DisableFeverModeEffect;
        }

        private void Start()
        {

        }

        private void Update()
        {
            // Example with yOffset 2: a car at y 10 moves the target to 12. If the car then drops
            // to 8, 10 is below 12, so the target stays where it is.
            if (targetPosition.y < carTransform.position.y + yOffset)
                targetPosition = new Vector3(targetPosition.x, carTransform.position.y + yOffset, targetPosition.z);

            // The lerp factor is moveLerpSpeed times deltaTime. With speed 5 at 60 fps, the camera
            // closes about 8% of the remaining gap each frame. Vector3.Lerp clamps a factor above
            // 1, so the camera then snaps straight to the target.
            thisTransform.position = Vector3.Lerp(thisTransform.position, targetPosition, moveLerpSpeed * Time.deltaTime);
        }

        #endregion

        private void EnableFeverModeEffect()
        {
            foreach (ParticleSystem effect in feverModeEffects)
                effect.Play();
        }

        private void DisableFeverModeEffect()
        {
            foreach (ParticleSystem effect in feverModeEffects)
                effect.Stop();
        }
    }
}
