using System;
using UnityEngine;

using GlobalManagers;
using UI;
using Utilities;

namespace Game
{
    /// <summary>
    /// Sits on the donut's trigger zone (tagged Wall). Counts the donut as passed once the car is
    /// above it, and as good or perfect when the car drives round it inside the zone.
    /// </summary>
    public class DonutController : MonoBehaviour
    {
        // The donut's art; its scale sets the car's steering speed, and its VisibilityTrigger
        // disables the donut
        [SerializeField]
        private Transform bulb;

        // Angle the car has to sweep round the centre for a good donut; a full turn is perfect
        [SerializeField]
        private float goodAngle;

        [SerializeField]
        private float goodFuelAmount;

        [SerializeField]
        private float perfectFuelAmount;

        public static int passedDonuts;
        public static int goodPassedDonuts;
        public static int perfectPassedDonuts;

        public static Action<bool> onDonutComplete;

        public float BulbScale
        {
            get { return bulb.localScale.x; }
        }

        private bool isPassed;
        private bool isCompleted;
        private bool isCarInside;

        // Angle swept round the centre since the car entered the zone, signed by direction
        private float sweptAngle;
        private float lastCarAngle;

        #region MonoBehaviour callbacks

        private void Awake()
        {
            bulb.GetComponent<VisibilityTrigger>().onBecameInvisible += Disable;
        }

        private void OnEnable()
        {
            // Reused from the pool, so each enable is a new donut.
            isPassed = false;
            isCompleted = false;
            isCarInside = false;
            sweptAngle = 0f;
        }

        private void FixedUpdate()
        {
            // Only a run counts; before it the car is inactive.
            if (GameManager.instance.CurrentGameState != GameState.Game)
                return;

            Vector3 carPosition = CarController.instance.transform.position;

            if (!isPassed && carPosition.y > transform.position.y)
            {
                isPassed = true;
                passedDonuts++;
            }

            if (!isCarInside || isCompleted)
                return;

            float carAngle = GetCarAngle();
            sweptAngle += Mathf.DeltaAngle(lastCarAngle, carAngle);
            lastCarAngle = carAngle;

            if (Mathf.Abs(sweptAngle) >= 360f)
                Complete(true);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.CompareTag("Player"))
                return;

            isCarInside = true;
            sweptAngle = 0f;
            lastCarAngle = GetCarAngle();
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!other.CompareTag("Player"))
                return;

            isCarInside = false;

            // Less than a full turn but at least goodAngle is a good donut.
            if (!isCompleted && Mathf.Abs(sweptAngle) >= goodAngle && GameManager.instance.CurrentGameState == GameState.Game)
                Complete(false);
        }

        #endregion

        private void Disable() => gameObject.SetActive(false);

        // Angle of the car round the donut centre, in degrees
        private float GetCarAngle()
        {
            Vector3 offset = CarController.instance.transform.position - transform.position;

            return Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
        }

        private void Complete(bool isPerfect)
        {
            isCompleted = true;

            if (isPerfect)
                perfectPassedDonuts++;
            else
                goodPassedDonuts++;

            if (onDonutComplete != null)
                onDonutComplete(isPerfect);

            float fuelAmount = isPerfect ? perfectFuelAmount : goodFuelAmount;

            CarController.instance.FuelVolume += fuelAmount;
            HUDManager.instance.InstantiateFuelAddEffect(false, isPerfect, fuelAmount);
        }
    }
}
