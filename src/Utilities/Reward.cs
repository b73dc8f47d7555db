using System;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// One day's daily reward; State is set by DailyRewardsManager before the tile is shown.
    /// </summary>
    [Serializable]
    public class Reward
    {
        public int Day;
        public int Amount;
        public Sprite Sprite;
        public RewardState State;
    }
}
