/*
 * Component whose Awake is empty, so attaching it has no effect.
 */
using UnityEngine;

namespace Utilities
{
    public class CameraIPhoneXSupport : MonoBehaviour
    {
        void Awake()
        {
        }
    }
}
