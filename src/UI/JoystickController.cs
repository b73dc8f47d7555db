/*
 * Turns pointer events from a RaycastTargetHandler into an on-screen joystick. A press records the
 * touch, and each drag moves and rotates the foreground knob, kept within movementRadius of its
 * default spot. Releasing, enabling or disabling snaps both images back. OnDrag stores the unit
 * direction of the offset, and FixedUpdate passes that stored value to onJoystickDrag listeners
 * every physics step, so listeners keep getting the last direction while the pointer is held
 * still. Start reads UIManager's canvas, so that canvas must exist before the first press is
 * converted.
 */
using System;
using UnityEngine;
namespace UI
{
    public class JoystickController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the most recently awakened joystick overwrites it.
        /// </summary>
        public static JoystickController instance = null;
        [SerializeField]
        private RaycastTargetHandler joystickRaycastHandler = null;
        [SerializeField]
        RectTransform backgroundRectTransform = null;
        [SerializeField]
        RectTransform foregroundRectTransform = null;
        [SerializeField]
        float movementRadius;

        Vector2 defaultForegroundAnchoredPosition;
        Vector2 defaultBackgroundAnchoredPosition;

        Vector2 touchAnchoredPosition;
        Vector2 deltaAnchoredPosition;

        /// <summary>
        /// Cached in Start. Dividing screen positions by this scale gives canvas units, and
        /// subtracting half of canvasSizeDeltaX moves x so that zero sits at the canvas's
        /// horizontal centre.
        /// </summary>
        Vector2 canvasScale;
        float canvasSizeDeltaX;

        /// <summary>
        /// True when the knob's anchored position is non-zero. OnRelease puts the knob back to the
        /// default position captured in Awake.
        /// </summary>
        public bool IsDragged
        {
            get
            {
                return foregroundRectTransform.anchoredPosition != Vector2.zero;
            }
        }

        /// <summary>
        /// Normalized knob position, read from the transform rather than from
        /// deltaAnchoredPosition.
        /// </summary>
        public Vector2 Direction
        {
            get
            {
                return foregroundRectTransform.anchoredPosition.normalized;
            }
        }

        public Action<Vector2> onJoystickDrag;

        void Awake()
        {
            instance = this;

            defaultForegroundAnchoredPosition = foregroundRectTransform.anchoredPosition;
            defaultBackgroundAnchoredPosition = backgroundRectTransform.anchoredPosition;

            // RaycastTargetHandler filters these events by pointer id, so a second finger does not
            // move the knob. Both end-drag and pointer-up lead to a release.
            joystickRaycastHandler.onPointerDown += OnBeginDrag;
            joystickRaycastHandler.onDrag += OnDrag;
            joystickRaycastHandler.onEndDrag += OnRelease;
            joystickRaycastHandler.onPointerUp += OnRelease;
        }

        /// <summary>
        /// Releasing here and in OnEnable zeroes deltaAnchoredPosition, so FixedUpdate does not
        /// resend a stale direction after the object is turned back on.
        /// </summary>
        void OnDisable()
        {
            OnRelease();
        }

        void OnEnable()
        {
            OnRelease();
        }

        void Start()
        {
            canvasScale = UIManager.instance.CanvasRectTransform.localScale;
            canvasSizeDeltaX = UIManager.instance.CanvasRectTransform.sizeDelta.x;
        }

        /// <summary>
        /// Runs every fixed step, and sends zero while the joystick is released.
        /// </summary>
        void FixedUpdate()
        {
            //Reference externally
            if (onJoystickDrag != null)
            {
                onJoystickDrag(deltaAnchoredPosition);
            }
        }

        /// <summary>
        /// Example: with canvas scale 0.5 and canvas width 1080, a press at screen (540, 200) gives
        /// (1080 - 540, 400) = (540, 400).
        /// </summary>
        public void OnBeginDrag(Vector2 position)
        {
            touchAnchoredPosition = new Vector2(position.x / canvasScale.x, position.y / canvasScale.y);
            touchAnchoredPosition.x -= (canvasSizeDeltaX / 2.0f);
        }
        public void OnDrag(Vector2 position)
        {
            touchAnchoredPosition = new Vector2(position.x / canvasScale.x, position.y / canvasScale.y);
            // The offset is the touch in canvas units, minus the background position, plus the
            // knob's default position; x is then shifted by half the canvas width. The knob ends
            // up at its default position plus this offset after clamping.
            Vector2 deltaPosition = new Vector2((-backgroundRectTransform.anchoredPosition.x + defaultForegroundAnchoredPosition.x + touchAnchoredPosition.x), (-backgroundRectTransform.anchoredPosition.y + defaultForegroundAnchoredPosition.y + touchAnchoredPosition.y));
            deltaPosition.x -= (canvasSizeDeltaX / 2.0f);

            // Keeps the knob inside movementRadius. With radius 100, an offset of (300, 400)
            // becomes (60, 80).
            deltaPosition = Vector2.ClampMagnitude(deltaPosition, movementRadius);

            foregroundRectTransform.anchoredPosition = new Vector2(defaultForegroundAnchoredPosition.x + deltaPosition.x,
                                                                 defaultForegroundAnchoredPosition.y + deltaPosition.y);


            Vector2 joystickDirection = foregroundRectTransform.anchoredPosition.normalized;
            // Turns the knob to face its direction, so a knob straight above its anchor, (0, 1),
            // is rotated 90 degrees about z.
            float angle = Mathf.Atan2(joystickDirection.y, joystickDirection.x) * Mathf.Rad2Deg;
            foregroundRectTransform.eulerAngles = Vector3.forward * angle;
            // Unit vector sent to listeners; a zero offset sends zero, as a release does.
            deltaAnchoredPosition = deltaPosition.normalized;
        }

        public void OnRelease()
        {
            backgroundRectTransform.anchoredPosition = defaultBackgroundAnchoredPosition;
            foregroundRectTransform.anchoredPosition = defaultForegroundAnchoredPosition;
            deltaAnchoredPosition = Vector2.zero;
        }
    }
}
