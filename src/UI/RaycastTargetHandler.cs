/*
 * Forwards EventSystem pointer events as plain delegates and follows one pointer at a time. The
 * first press claims lastPointerId. Drag, end-drag and release events from any other pointer are
 * ignored until the claiming pointer lifts, which resets the claim to -1. Enabling the component
 * again also frees the claim.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UI;


namespace UI
{
    public class RaycastTargetHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerClickHandler, IPointerDownHandler
    {
        /// <summary>
        /// -1 means no pointer currently holds the handler.
        /// </summary>
        int lastPointerId = -1;

        public Action<Vector2> onDrag;
        public Action onEndDrag;
        public Action<Vector2> onPointerDown;
        public Action onPointerUp;

        private void OnEnable()
        {
            lastPointerId = -1;
        }


        public void OnDrag(PointerEventData eventData)
        {
            if (lastPointerId != eventData.pointerId) return;
            if (onDrag != null) onDrag(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (lastPointerId != eventData.pointerId) return;
            // End-drag keeps the claim; only pointer-up clears it.
            if (onEndDrag != null) onEndDrag();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press from the id that already holds the claim is accepted again, while a press
            // from a different id is dropped.
            if (lastPointerId != -1 && lastPointerId != eventData.pointerId) return;
            lastPointerId = eventData.pointerId;
            if (onPointerDown != null) onPointerDown(eventData.position);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (lastPointerId != eventData.pointerId) return;
            lastPointerId = -1;
            if (onPointerUp != null) onPointerUp();
        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }
    }
}
