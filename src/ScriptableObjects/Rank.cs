using UnityEngine;
using Utilities;

namespace ScriptableObjects
{
    /// <summary>
    /// Loaded from Resources/Ranks; file name order is rank order.
    /// </summary>
    public class Rank : ScriptableObject
    {
        [SerializeField] private RankSettings settings;

        public RankSettings Settings { get { return settings; } }
    }
}
