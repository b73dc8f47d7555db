/*
 * Loads four upgrade levels from PlayerPrefs on Awake and turns each into a gameplay rate that
 * changes linearly with level. Each Upgrade method raises a level, saves it, then calls
 * OnUpgradePurchase, which plays a sound and notifies onUpgradePurchase subscribers. Prices rise
 * quadratically with level from StartPrice.
 */
using System;
using UI;
using UnityEngine;

namespace GlobalManagers
{
    public class UpgradesManager : MonoBehaviour
    {
        public static UpgradesManager instance;

        public int FuelTankLevel { get; private set; }
        public int FuelLossLevel { get; private set; }
        public int BonusScoreLevel { get; private set; }
        public int OfflineBonusLevel { get; private set; }

        public float FuelTankRate
        {
            // Each level adds 3%, so level 10 gives 1.3.
            get { return 1 + FuelTankLevel * .03f; }
        }

        public float FuelLossRate
        {
            // Starts at 2 and drops 0.03 per level, so level 10 gives 1.7.
            get { return 2 - FuelLossLevel * .03f; }
        }

        public float BonusScoreRate
        {
            // This is zero at level 0, so there is no bonus before the first upgrade.
            get { return BonusScoreLevel * .05f; }
        }

        public float OfflineBonusRate
        {
            get { return 1 + OfflineBonusLevel * .05f; }
        }

        [SerializeField]
        private float startPrice;
        [SerializeField]
        private float progression;
        [SerializeField]
        private int proposalFrequency;
        [SerializeField]
        private AudioClip upgradeAudioClip;

        public Action onUpgradePurchase;

        public float StartPrice
        {
            get { return startPrice; }
        }

        private void Awake()
        {
            // The static field points to whichever manager awoke most recently.
            instance = this;

            FuelTankLevel = PlayerPrefs.HasKey("FTL") ? PlayerPrefs.GetInt("FTL") : 0;
            FuelLossLevel = PlayerPrefs.HasKey("FLL") ? PlayerPrefs.GetInt("FLL") : 0;
            BonusScoreLevel = PlayerPrefs.HasKey("BSL") ? PlayerPrefs.GetInt("BSL") : 0;
            OfflineBonusLevel = PlayerPrefs.HasKey("OBL") ? PlayerPrefs.GetInt("OBL") : 0;

            //Video upgrade
            if (GameManager.GameStartsCount > 0 && GameManager.GameStartsCount % proposalFrequency == 0 && VoodooSauceManager.IsRewardedVideoAvailable)
            {
                // This runs only when the start count is a positive multiple of proposalFrequency
                // (such as 6 with frequency 3) and a rewarded video is available. One child
                // upgrade is then picked at random, since the integer Range excludes its upper
                // bound.
                var upgradeControllers = GetComponentsInChildren<UpgradeController>();
                upgradeControllers[UnityEngine.Random.Range(0, upgradeControllers.Length)].IsUpgradeForVideoWatch = true;
            }
        }

        public void UpgradeFuelTank()
        {
            // The pre-increment saves the new level rather than the old one.
            PlayerPrefs.SetInt("FTL", ++FuelTankLevel);
            OnUpgradePurchase();
        }

        public void UpgradeFuelLoss()
        {
            PlayerPrefs.SetInt("FLL", ++FuelLossLevel);
            OnUpgradePurchase();
        }

        public void UpgradeBonusScore()
        {
            PlayerPrefs.SetInt("BSL", ++BonusScoreLevel);
            OnUpgradePurchase();
        }

        public void UpgradeOfflineBonus()
        {
            PlayerPrefs.SetInt("OBL", ++OfflineBonusLevel);
            OnUpgradePurchase();
        }

        /// <summary>
        /// Passing false notifies listeners without playing the sound.
        /// </summary>
        public void OnUpgradePurchase(bool playSound = true)
        {
            if (playSound)
            {
                AudioManager.instance.PlayOneShot(upgradeAudioClip);
            }

            if (onUpgradePurchase != null)
            {
                onUpgradePurchase();
            }
        }

        public float GetPriceByLevel(int level)
        {
            // With StartPrice 100 and progression 0.5, level 4 costs 100 + 100 × 2² = 500, while
            // level 0 costs just StartPrice.
            return StartPrice + StartPrice * Mathf.Pow(level * progression, 2);
        }
    }
}
