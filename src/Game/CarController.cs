using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GlobalManagers;
using UI;
using Utilities;

namespace Game
{
    /// <summary>
    /// Awake stores the latest car in instance, which boosts call directly.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        public static CarController instance;

        [SerializeField]
        private SpriteRenderer carSpriteRenderer;

        // Speed of the car when it is accelerating
        [SerializeField]
        private float acceleration;

        // Max speed of the car
        [SerializeField]
        private float maxSpeed;

        // Speed of rotation when the car turns
        [SerializeField]
        private float steeringSpeed;

        // Value that indicates how fast car's direction will be changed
        [SerializeField]
        private float directionLerpSpeed;

        [SerializeField]
        private AnimationCurve steeringCurve;

        // Value that indicates how much the car will turn when drifting
        [SerializeField]
        private float driftIntensity;

        // Velocity of the car that it has to exceed to change rotation
        [SerializeField]
        private float stuckVelocityThreshold;

        // Value that indicates how much the car will slow down when colliding with other objects
        [SerializeField]
        private float collisionSlowSpeed;

        // If car's velocity is bigger than this value, it will slow down with the "collisionSlowSpeed" value when colliding with other objects
        [SerializeField]
        private float minSlowMagnitude;

        [SerializeField]
        private ColliderController frontCollider;

        // Value that indicates when the car is drifting
        // If the absolute value of the sideways projection is bigger than "driftThreshold", the car is drifting
        [SerializeField]
        private float driftThreshold;

        // Skidmarks (trail) that the car leaves on the ground while it is drifting
        [SerializeField]
        private GameObject skidmarksHolder;

        // Area that collects coins around the car
        [SerializeField]
        private MagnetController magnetField;

        [SerializeField]
        private float driftDeceleration;

        // Start fuel consumption speed (it will be multiplied by the fuel loss upgrade rate)
        [SerializeField]
        private float startFuelConsumptionSpeed;

        // Speed of increase of the fuel multiplier
        [SerializeField]
        private float fuelMultiplierIncreaseSpeed;

        // When the difference between the car's rotation and joystick's direction is less than this value, the car
        // will continue moving in the current direction (to prevent weird behavior)
        [SerializeField]
        private float rotationChangeThreshold;

        // Speed multiplier when the perfect donut is completed
        [SerializeField]
        private float perfectSpeedMultiplier;

        // Speed multiplier when the good donut is completed
        [SerializeField]
        private float goodSpeedMultiplier;

        // Speed multiplier when the car is in the fever mode
        [SerializeField]
        private float feverModeSpeedMultiplier;

        // "driftIntensity" value when the car is in the fever mode
        [SerializeField]
        private float feverModeDriftIntensity;

        [SerializeField]
        private ParticleSystem[] perfectTrailEffect;

        [SerializeField]
        private ParticleSystem[] feverModeTrailEffect;

        [SerializeField]
        private ParticleSystem[] simpleTrailEffect;

        [SerializeField]
        private int fuelAidSessionsCount;

        [SerializeField]
        private float additionalFuelAmount;

        private Rigidbody2D thisRigidbody2D;

        private GameObject currentSkidmarks;

        private Vector2 joystickDirection;

        private float currentSpeedMultiplier;
        private float currentFeverSpeedMultiplier;

        // Current fuel consumption speed (0f when the fever mode is enabled)
        private float currentFuelLossSpeed;

        // Current drift intensity (driftIntensity when the fever mode is disabled and
        // feverModeDriftIntensity when the fever mode is enabled)
        private float currentDriftIntensity;

        // "steeringSpeed" value when the player doesn't drive through donuts
        private float defaultSteeringSpeed;

        // Current speed of the car
        private float currentSpeed;

        // Target direction of the car (from -1 to 1)
        private float targetDirection;

        private float fuelVolume;
        private float fuelMultiplier;

        private float maxFuelVolume;

        // Is the car drifting now?
        private bool isDrifting;

        // ControlType property is used to get control type
        public ControlType ControlType { get; set; }
        // Direction of the car (can be from -1 to 1)
        public static float currentDirection;

        // FuelVolume property is used to control the level of fuel in the tank and
        // call events related to it
        public float FuelVolume
        {
            get
            {
                return fuelVolume;
            }
            // Example: fuelVolume 40, max 100, fuelMultiplier 2. Setting 100 gives 40 + 60 * 2 =
            // 160, clamped to 100. Drains are scaled too, so removing 0.5 removes 1.
            set
            {
                // Every change of the fuel volume is multiplied by fuelMultiplier
                fuelVolume = Mathf.Clamp(fuelVolume + (value - fuelVolume) * fuelMultiplier, 0f, maxFuelVolume);
                // The HUD gets a 0 to 1 ratio. A maxFuelVolume of 0 would make it NaN.
                HUDManager.instance.TargetFuelTankVolume = fuelVolume / maxFuelVolume;
            }
        }

        #region MonoBehaviour callbacks

        private void Awake()
        {
            instance = this;
            thisRigidbody2D = GetComponent<Rigidbody2D>();

            defaultSteeringSpeed = steeringSpeed;

            // We don't want to change speed multiplers by default
            currentSpeedMultiplier = 1f;
            currentFeverSpeedMultiplier = 1f;
            currentDriftIntensity = driftIntensity;

            GameManager.instance.onGameStateChange += OnGameStateChange;
            FeverModeController.onFeverModeStart += OnFeverModeStart;
            FeverModeController.onFeverModeEnd += OnFeverModeEnd;
        }

        /// <summary>
        /// With maxSpeed 0 the speed check in FixedUpdate never passes, so no more forward force is
        /// added.
        /// </summary>
        private void OnGameStateChange(GameState state)
        {
            // When the game state is set to GameOver we set maxSpeed to 0
            // to stop the car from accelerating
            if (state == GameState.GameOver)
                maxSpeed = 0f;
        }

        private IEnumerator Start()
        {
            carSpriteRenderer.sprite = RankManager.instance.CurrentCarSprite;

            fuelVolume = maxFuelVolume = UpgradesManager.instance.FuelTankRate;
            // This overwrites the serialized value with the upgraded one, which OnFeverModeEnd
            // restores. Example: 0.4 * (3 / 2) = 0.6, kept within 0.01 to 1.
            startFuelConsumptionSpeed = Mathf.Clamp(startFuelConsumptionSpeed *
                (UpgradesManager.instance.FuelLossRate / 2f), 0.01f, 1f);
            currentFuelLossSpeed = startFuelConsumptionSpeed;

            // Early sessions get a bigger tank that shrinks toward normal. Example: count 4,
            // session 1, bonus 20 gives +15. The float cast keeps the fraction from being
            // truncated to 0.
            if (GameManager.instance.SessionsCount < fuelAidSessionsCount)
                fuelVolume = maxFuelVolume = fuelVolume + additionalFuelAmount * (1f - ((float)GameManager.instance.SessionsCount /
                    fuelAidSessionsCount));

            // fuelMultiplier is still 0 here, so this leaves fuelVolume unchanged and only pushes
            // the full ratio to the HUD.
            FillTank();

            ControlType = UIManager.instance.ControlType;

            joystickDirection = Vector2.up;

            fuelMultiplier = 1f;
            currentDirection = 0f;

            frontCollider.onCollisionEnter2D += SlowDown;
            frontCollider.onCollisionStay2D += SlowDown;
            frontCollider.onTriggerEnter2D += SetSteeringSpeedByDonutSize;
            frontCollider.onTriggerExit2D += ResetSteeringSpeed;
            DonutController.onDonutComplete += OnDonutComplete;

            // Slowly accelerating during few seconds
            // This is done to make sure that the player noticed the start of the game
            while (currentSpeed < maxSpeed)
            {
                currentSpeed += acceleration * Time.deltaTime;
                yield return null;
            }
        }

        // Fixed update is used because it is better for any rigidbody-related changes
        private void FixedUpdate()
        {
            // Adding force to add speed if the "driveting" state is false and "driftDeceleration" force if
            // the "drifting" state is true
            if (thisRigidbody2D.velocity.magnitude < maxSpeed * currentSpeedMultiplier * currentFeverSpeedMultiplier)
            {
                // The force always points along the car's facing; while drifting,
                // driftDeceleration replaces acceleration. Example cap: maxSpeed 10, donut 1.5,
                // fever 2 gives 30.
                Vector2 velocity = transform.up * (isDrifting ? driftDeceleration : acceleration);
                thisRigidbody2D.AddForce(velocity);
            }

            // If the car velocity is less than "stuckVelocityThreshold" (car crashed), the car
            // rotates with a half of the "steeringSpeed"
            if (thisRigidbody2D.velocity.magnitude < stuckVelocityThreshold)
                thisRigidbody2D.rotation -= currentDirection * steeringSpeed / 2f;

            // Calculating forward projection to determinate if we are moving forward or backward
            float forwardProjection = Vector2.Dot(thisRigidbody2D.velocity, thisRigidbody2D.GetRelativeVector(Vector2.up));

            // If we are moving forward, then the "currentDirection" value (horizontal control axis, can be from -1 to 1)
            // will be multiplied by the "steeringSpeed" and subtracted from the rigidbody rotation value
            if (forwardProjection >= 0)
                thisRigidbody2D.rotation -= currentDirection * steeringSpeed * (thisRigidbody2D.velocity.magnitude / 5f);
            else
                thisRigidbody2D.rotation += currentDirection * steeringSpeed * (thisRigidbody2D.velocity.magnitude / 5f);

            // Final steering direction calculation
            Vector2 localVelocityDirection = new Vector2(0f, 0.5f);
            float fwdOffset;

            // Positive angular velocity picks the local right axis (0.5, 0); otherwise the local
            // left axis (-0.5, 0).
            if (thisRigidbody2D.angularVelocity > 0f)
                fwdOffset = -90;
            else
                fwdOffset = 90;

            // Either side gives the same driftForce because the axis appears twice in it. Only the
            // sign of sidewaysProjection changes, and Abs removes that.
            Vector2 steeringRight = Quaternion.AngleAxis(fwdOffset, Vector3.forward) * localVelocityDirection;

            // Calculating sideway projection to determine if we are drifting now
            float sidewaysProjection = Vector2.Dot(thisRigidbody2D.velocity, thisRigidbody2D.GetRelativeVector(steeringRight.normalized));

            // The "skidmarks" are enabled when we are drifting (sidewaysProjection value is bigger than "driftThreshold")
            // The "skidmarks" are disabled when we are not drifting anymore
            if (Mathf.Abs(sidewaysProjection) > driftThreshold)
            {
                // Skidmarks spawn only on the transition into drifting, so there is one trail
                // object per drift.
                if (!isDrifting)
                    EnableSkidmarks();

                isDrifting = true;
            }
            else
            {
                if (isDrifting)
                    DisableSkidmarks();

                isDrifting = false;
            }

            // More steering-related things...
            Vector2 driftForce = steeringRight.normalized * -1f * (sidewaysProjection * currentDriftIntensity);
            // This force opposes sideways velocity, and a larger currentDriftIntensity cancels
            // slip faster.
            thisRigidbody2D.AddForce(thisRigidbody2D.GetRelativeVector(driftForce));
        }

        private void Update()
        {
            // fuelMultiplier increases every second to make it possible to add more fuel
            // if we are driving constantly trough donuts and fuel canisters
            fuelMultiplier += fuelMultiplierIncreaseSpeed * Time.deltaTime;

            // There is no default case, so other control types keep the previous targetDirection.
            switch (ControlType)
            {
                // If ControlType is the Joystick, the targetDirection value is equal to the angle between
                // the direction joystick and the up (car's forward) vector
                case ControlType.Joystick:
                    // Without a joystick the previous targetDirection is kept.
                    if (JoystickController.instance == null)
                        break;

                    joystickDirection = JoystickController.instance.Direction;
                    // Subtracting 90 makes up equal 0. Example: joystick right (1, 0) gives -90,
                    // wrapped to 270.
                    float angle = Mathf.Atan2(joystickDirection.y, joystickDirection.x) * Mathf.Rad2Deg - 90f;

                    // Wrapping to 0 to 360 matches the range of eulerAngles.z.
                    if (angle < 0)
                        angle += 360;

                    // Small differences and a released joystick both give 0, so the car keeps its
                    // heading.
                    if (JoystickController.instance.IsDragged && Mathf.Abs(transform.eulerAngles.z - angle) > rotationChangeThreshold)
                    {
                        float carAngle = transform.eulerAngles.z;

                        // A positive direction lowers the rotation, turning clockwise. Example:
                        // car at 0, joystick at 270 gives 1, so it turns right.
                        if (angle > carAngle)
                            targetDirection = angle - carAngle < 180f ? -1 : 1;
                        else if (angle < carAngle)
                            targetDirection = carAngle - angle < 180f ? 1 : -1;
                    }
                    else
                        targetDirection = 0f;

                    break;

                // If ControlType is the Buttons, the targetDirection value will be changed according to the current input
                // The "steeringCurve" AnimationCurve is used to control targetDirection's change over time
                case ControlType.Buttons:
                    // Example: a curve value of 0.4 gives 0.2, then 0.7.
                    targetDirection = 0.5f * steeringCurve.Evaluate(InputManager.instance.GetHorizontalAxisValue());

                    // Any non-zero input has a magnitude of at least 0.5. Zero stays 0.
                    if (targetDirection > 0)
                        targetDirection += 0.5f;
                    else if (targetDirection < 0)
                        targetDirection -= 0.5f;

                    break;
            }

            // Using lerp to change direction smoothly
            currentDirection = Mathf.Lerp(currentDirection, targetDirection, directionLerpSpeed * Time.deltaTime);

            // Consuming fuel
            FuelVolume -= currentFuelLossSpeed * Time.deltaTime;

            // Calculating the current scores
            int y = (int)transform.position.y;

            // Truncation toward zero, and the score only ever rises.
            if (ScoreManager.instance.Score < y)
                ScoreManager.instance.Score = y;

            // Exact comparison works because Mathf.Clamp returns exactly 0f at the lower bound.
            if (FuelVolume == 0 && GameManager.instance.CurrentGameState != GameState.GameOver)
                GameManager.instance.CurrentGameState = GameState.GameOver;
        }

        #endregion

        // Slows car down when it collides with other objects
        private void SlowDown()
        {
            // This runs on wall enter and on every stay step, so braking repeats during contact.
            // Below minSlowMagnitude there is none.
            if (thisRigidbody2D.velocity.magnitude > minSlowMagnitude)
            {
                Vector2 velocity = transform.up * -collisionSlowSpeed;
                thisRigidbody2D.AddForce(velocity);
            }
        }

        // Activates the magnet field
        public void EnableMagnetField()
        {
            // A second magnet pickup while the field is active does nothing here.
            if (magnetField.gameObject.activeInHierarchy)
                return;

            magnetField.Enable();
        }

        // Fills the fuel tank
        public void FillTank()
        {
            // While fuelMultiplier is at least 1, the scaled change reaches or passes the maximum,
            // so the tank ends full.
            FuelVolume = maxFuelVolume;
        }

        // Called when the perfect or the good donut is completed (see DonutController.cs and CarController.Start())
        private void OnDonutComplete(bool isPerfect)
        {
            SetParticleSystemsActiveState(perfectTrailEffect, isPerfect);
            SetParticleSystemsActiveState(simpleTrailEffect, !isPerfect);

            currentSpeedMultiplier = isPerfect ? perfectSpeedMultiplier : goodSpeedMultiplier;
            // Started and stopped by name, so a later donut restarts the reset instead of an
            // earlier one cutting its multiplier short.
            StopCoroutine("SpeedMultiplierResetCoroutine");
            StartCoroutine("SpeedMultiplierResetCoroutine");
        }

        // Changes steering speed according to the donut scale
        private void SetSteeringSpeedByDonutSize(GameObject donut)
        {
            DonutController donutController = donut.GetComponent<DonutController>();

            // Example: BulbScale 2.128 gives 5.5, and 0.532 gives 8. Smaller donuts steer harder.
            // The trigger object must carry a DonutController.
            steeringSpeed = 5.5f + ((2.128f - donutController.BulbScale) / 1.596f * 2.5f);

            // The floor of 5 is reached from a BulbScale of about 2.447 upward.
            if (steeringSpeed < 5f)
                steeringSpeed = 5f;
        }

        // Resets steering speed
        private void ResetSteeringSpeed()
        {
            // Any Wall trigger exit resets this, donut or not.
            steeringSpeed = defaultSteeringSpeed;
        }

        // Reseting speed multiplier to 1 with a little delay and after that turning off trail effects
        private IEnumerator SpeedMultiplierResetCoroutine()
        {
            // The multiplier lasts one second, and the trails stop one second after that.
            yield return new WaitForSeconds(1f);
            currentSpeedMultiplier = 1f;
            yield return new WaitForSeconds(1f);

            SetParticleSystemsActiveState(perfectTrailEffect, false);
            SetParticleSystemsActiveState(simpleTrailEffect, false);
        }

        // Called when drifting starts to leave skidmarks on the ground
        private void EnableSkidmarks()
        {
            // Parented to the car so the trail follows it while drifting.
            currentSkidmarks = Instantiate(skidmarksHolder, transform);
        }

        // Called when drifting ends to disable skidmarks
        private void DisableSkidmarks()
        {
            if (currentSkidmarks == null)
                return;

            // At first we remove skidmarks from the car to make sure that they will not be destroyed with it
            currentSkidmarks.transform.parent = null;
            // Detached so the marks stay on the ground, then destroyed after 100 seconds.
            Destroy(currentSkidmarks, 100f);
        }

        // Sets trail effects on the wheels active
        private void OnFeverModeStart()
        {
            currentFeverSpeedMultiplier = feverModeSpeedMultiplier;
            // With zero loss, FuelVolume does not change during fever mode.
            currentFuelLossSpeed = 0f;
            currentDriftIntensity = feverModeDriftIntensity;

            SetParticleSystemsActiveState(feverModeTrailEffect, true);
            SetParticleSystemsActiveState(simpleTrailEffect, false);
        }

        // Sets trail effects on the wheels not active
        private void OnFeverModeEnd()
        {
            SetParticleSystemsActiveState(feverModeTrailEffect, false);
            SetParticleSystemsActiveState(simpleTrailEffect, true);

            currentFeverSpeedMultiplier = 1f;
            currentDriftIntensity = driftIntensity;
            currentFuelLossSpeed = startFuelConsumptionSpeed;
        }

        private void SetParticleSystemsActiveState(IEnumerable<ParticleSystem> particleSystems, bool isActive)
        {
            // An empty array does nothing.
            foreach (ParticleSystem particleSystem in particleSystems)
                if (isActive)
                    particleSystem.Play();
                else
                    particleSystem.Stop();
        }
    }
}
