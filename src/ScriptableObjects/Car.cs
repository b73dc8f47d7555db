using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// A car unlocked by a rank; Index equals its rank's index.
    /// </summary>
    public class Car : ScriptableObject
    {
        [SerializeField] private Sprite carSprite;
        [SerializeField] private int index;

        public Sprite CarSprite { get { return carSprite; } }
        public int Index { get { return index; } }
    }
}
