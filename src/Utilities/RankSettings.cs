using System;
using ScriptableObjects;

namespace Utilities
{
    [Serializable]
    public class RankSettings
    {
        // Two words; the ranks screen shows the second one.
        public string rankName;
        // Points needed to reach this rank from the one before.
        public int points;
        public Car car;
        public RankState rankState;
    }
}
