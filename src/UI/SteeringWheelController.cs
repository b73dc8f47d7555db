/*
 * Rotates its Image each frame by -maxAngle times CarController.currentDirection. With maxAngle 90
 * and a direction of 0.5, the wheel sits at -45 degrees about z.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace UI
{
    [RequireComponent(typeof(Image))]
    public class SteeringWheelController : MonoBehaviour
    {
        Image thisImage;

        [SerializeField]
        float maxAngle;

        private void Awake()
        {
            thisImage = GetComponent<Image>();
        }

        void Update()
        {
            thisImage.rectTransform.eulerAngles = new Vector3(0.0f, 0.0f, -maxAngle * CarController.currentDirection);
        }
    }
}
