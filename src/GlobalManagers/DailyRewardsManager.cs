/*
 * Tracks a cycle of daily rewards using two saved ints: the number of claims and the day number of
 * the last claim. The next reward is the claim count modulo the number of rewards. A reward is
 * claimable when today's day number is past the saved one. ClaimReward updates both prefs,
 * notifies listeners, shows the info panel and rebuilds the tiles. AddOneDay moves the clock
 * forward for this session only.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using Utilities;

namespace GlobalManagers
{
    /// <summary>
    /// One reward a day, in order, cycling after the last. Saves the number of claimed days
    /// ("DRC") and the day of the last claim ("DRD").
    /// </summary>
    public class DailyRewardsManager : MonoBehaviour
    {
        public static DailyRewardsManager instance;

        [SerializeField] private Reward[] rewards;
        [SerializeField] private RewardElement rewardElementPrefab;
        [SerializeField] private RectTransform rewardsParent;
        [SerializeField] private RewardInfoPanel rewardInfoPanel;

        public Action<Reward> onRewardClaim;

        // Days added by AddOneDay; kept only until the scene reloads.
        private int dayOffset;

        private List<GameObject> rewardElements;

        private int Today
        {
            // Whole days counted from DateTime's zero in local time. A dayOffset of 1 makes a
            // claim made today count as yesterday's.
            get { return (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay) + dayOffset; }
        }

        private int ClaimedDays
        {
            get { return PlayerPrefs.HasKey("DRC") ? PlayerPrefs.GetInt("DRC") : 0; }
        }

        private int CurrentRewardIndex
        {
            // Example: with 7 rewards and 9 claims, the next reward is index 2.
            get { return ClaimedDays % rewards.Length; }
        }

        private bool IsRewardClaimable
        {
            // The comparison is strict, so a second claim on the same day is refused.
            get { return !PlayerPrefs.HasKey("DRD") || Today > PlayerPrefs.GetInt("DRD"); }
        }

        private void Awake()
        {
            instance = this;

            rewardElements = new List<GameObject>();
        }

        private void Start()
        {
            UpdateRewardElements();
        }

        public void ClaimReward()
        {
            if (!IsRewardClaimable)
                return;

            // The reward is read before DRC is raised, so the reward given is the one whose tile
            // showed as claimable.
            Reward reward = rewards[CurrentRewardIndex];

            PlayerPrefs.SetInt("DRC", ClaimedDays + 1);
            PlayerPrefs.SetInt("DRD", Today);

            if (onRewardClaim != null)
                onRewardClaim(reward);

            rewardInfoPanel.ShowPanel(reward);

            UpdateRewardElements();
        }

        public void AddOneDay()
        {
            dayOffset++;

            UpdateRewardElements();
        }

        private void UpdateRewardElements()
        {
            foreach (GameObject element in rewardElements)
                Destroy(element);

            rewardElements.Clear();

            int currentIndex = CurrentRewardIndex;
            bool isClaimable = IsRewardClaimable;

            for (int i = 0; i < rewards.Length; i++)
            {
                // With currentIndex 2, tiles 0 and 1 show Claimed, tile 2 shows Claimable or
                // Upcoming, and the rest show Upcoming.
                if (i < currentIndex)
                    rewards[i].State = RewardState.Claimed;
                else if (i == currentIndex && isClaimable)
                    rewards[i].State = RewardState.Claimable;
                else
                    rewards[i].State = RewardState.Upcoming;

                RewardElement element = Instantiate(rewardElementPrefab, rewardsParent);
                element.Initialize(rewards[i]);
                rewardElements.Add(element.gameObject);
            }
        }
    }
}
