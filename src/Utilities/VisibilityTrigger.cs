using System;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Reports when the renderer on this object leaves the camera's view. It must sit on the object
    /// that holds the SpriteRenderer, because the engine sends the message only there.
    /// </summary>
    public class VisibilityTrigger : MonoBehaviour
    {
        public Action onBecameInvisible;

        private void OnBecameInvisible()
        {
            if (onBecameInvisible != null)
                onBecameInvisible();
        }
    }
}
