/*
 * Holds a serialized position value set in the Inspector; nothing here reads it.
 */
using UnityEngine;
using UI;

namespace UI
{
    public class PositionHandlerForIphoneX : MonoBehaviour
    {
        [SerializeField]
        private Vector2 position;
    }
}
