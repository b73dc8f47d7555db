/*
 * Turns this object's 2D physics callbacks into C# delegates, forwarding only contacts whose other
 * collider is tagged Wall. Each delegate call is skipped when nothing is subscribed. CarController
 * subscribes on its front collider to slow down on collisions and to change steering speed on
 * trigger enter and exit.
 */
using System;
using UnityEngine;

namespace Game
{
    public class ColliderController : MonoBehaviour
    {
        public Action onCollisionEnter2D;
        public Action onCollisionStay2D;
        public Action<GameObject> onTriggerEnter2D;
        public Action onTriggerExit2D;

        #region MonoBehaviour callbacks

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.collider.CompareTag("Wall") && onCollisionEnter2D != null)
                onCollisionEnter2D();
        }

        private void OnCollisionStay2D(Collision2D other)
        {
            if (other.collider.CompareTag("Wall") && onCollisionStay2D != null)
                onCollisionStay2D();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only trigger entry passes the other object along, so a listener can read components
            // from it.
            if (other.CompareTag("Wall") && onTriggerEnter2D != null)
                onTriggerEnter2D(other.gameObject);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Wall") && onTriggerExit2D != null)
                onTriggerExit2D();
        }

        #endregion
    }
}
