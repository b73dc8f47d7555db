/*
 * Drives one upgrade button for the upgrade kind chosen in the inspector. Setup reads that
 * upgrade's level and rate from UpgradesManager and fills the percent text. It then shows either a
 * free (video) badge or a rounded price, enabling the button only if the player can pay. Setup
 * runs at Start and again on every upgrade purchase event, so all buttons refresh together. A
 * click either plays a rewarded video or buys straight away, and each purchase deducts the price
 * and plays a scale-and-fade poof.
 */
using UnityEngine;
using UnityEngine.UI;
using GlobalManagers;
using TMPro;
using System;
using System.Collections;
using Utilities;

namespace UI
{
    public class UpgradeController : MonoBehaviour
    {
        [SerializeField]
        private UpgradeType type = default;

        [SerializeField]
        private TextMeshProUGUI percentText = default;

        [SerializeField]
        private TextMeshProUGUI priceText = default;

        [SerializeField]
        private GameObject priceInfo = default;

        [SerializeField]
        private GameObject freeUpgradeInfo = default;

        [SerializeField]
        private GameObject unsufficientMoneyPanel = default;

        [SerializeField]
        private Button thisButton = default;

        [SerializeField]
        private Image poofEffectImage = default;

        [SerializeField]
        private float poofEffectTime = default;

        [SerializeField]
        private float maxSize = default;

        [SerializeField]
        private AnimationCurve poofEffectAnimationCurve = default;

        /// <summary>
        /// Price cached by the last Setup and deducted by BuyUpgrade. It is rounded down to a
        /// multiple of 100, and it is 0 at the limit.
        /// </summary>
        int price;


        private int level;

        private bool isPoofing;
        private float poofTime;

        /// <summary>
        /// Once set it is never cleared, so the controller stays in its maxed-out state.
        /// </summary>
        private bool limitReached;

        /// <summary>
        /// Set from outside. While true (and not at the limit), the button shows the free badge and
        /// a click plays a rewarded video instead of buying.
        /// </summary>
        public bool IsUpgradeForVideoWatch { get; set; }

        // Use this for initialization
        void Start()
        {
            Setup();
            // Every controller subscribes, so any purchase re-runs Setup on all of them and
            // re-checks affordability against the new balance.
            UpgradesManager.instance.onUpgradePurchase += Setup;
        }

        public void OnUpgradeButtonClick()
        {
            if (IsUpgradeForVideoWatch)
            {
                VoodooSauceManager.ShowRewardedVideo(OnRewardedVideoFinished);
            }
            else
            {
                BuyUpgrade();
            }
        }

        /// <summary>
        /// Only a finished video grants the upgrade. The flag is cleared first, so the purchase's
        /// Setup shows the paid price again.
        /// </summary>
        private void OnRewardedVideoFinished(bool success)
        {
            if (success)
            {
                IsUpgradeForVideoWatch = false;
                BuyUpgrade();
            }
        }

        private void BuyUpgrade()
        {
            // Deducts the price cached at the last Setup, before the manager applies the upgrade.
            GameCurrencyManager.instance.CurrencyAmount -= price;
            switch (type)
            {
                case UpgradeType.FuelTank:
                    GlobalManagers.UpgradesManager.instance.UpgradeFuelTank();
                    break;

                case UpgradeType.FuelLoss:
                    GlobalManagers.UpgradesManager.instance.UpgradeFuelLoss();
                    break;

                case UpgradeType.BonusScore:
                    GlobalManagers.UpgradesManager.instance.UpgradeBonusScore();
                    break;

                case UpgradeType.OfflineBonus:
                    GlobalManagers.UpgradesManager.instance.UpgradeOfflineBonus();
                    break;
            }

            StartPoofEffect();
        }

        private void Setup()
        {
            switch (type)
            {
                case UpgradeType.FuelTank:
                    level = UpgradesManager.instance.FuelTankLevel;
                    // The rate is scaled to a truncated percent, for example 1.257 becomes "125",
                    // followed by a size tag that draws the % sign smaller.
                    percentText.text = (int)(UpgradesManager.instance.FuelTankRate * 100) + "<size=55>%";
                    break;

                case UpgradeType.FuelLoss:
                    level = UpgradesManager.instance.FuelLossLevel;
                    // When the FuelLoss level equals 66, the controller switches to "MIN". The
                    // price becomes 0 and the button is disabled from then on.
                    if (level == 66)
                    {
                        limitReached = true;
                    }
                    if (limitReached)
                    {
                        percentText.text = "MIN";
                    }
                    else
                    {
                        percentText.text = (int)(UpgradesManager.instance.FuelLossRate * 100) + "<size=55>%";
                    }
                    break;

                case UpgradeType.BonusScore:
                    level = UpgradesManager.instance.BonusScoreLevel;
                    percentText.text = (int)(UpgradesManager.instance.BonusScoreRate * 100) + "<size=55>%";
                    break;

                case UpgradeType.OfflineBonus:
                    level = UpgradesManager.instance.OfflineBonusLevel;
                    percentText.text = (int)(UpgradesManager.instance.OfflineBonusRate * 100) + "<size=55>%";
                    break;
            }

            if (IsUpgradeForVideoWatch && !limitReached)
            {
                priceInfo.SetActive(false);
                freeUpgradeInfo.SetActive(true);
                thisButton.interactable = true;
            }
            else
            {
                freeUpgradeInfo.SetActive(false);
                priceInfo.SetActive(true);

                if (limitReached)
                {
                    price = 0;
                }
                else
                {
                    // Example: 1789.6 becomes 1789 after the cast. Integer division by 100 gives
                    // 17, and multiplying back gives 1700, shown as "1.7K".
                    price = (int)UpgradesManager.instance.GetPriceByLevel(level) / 100 * 100;
                }
                priceText.text = (Math.Round(price / 1000.0, 1 )) + "K";

                // The button is enabled only when the balance covers the price and the limit has
                // not been reached.
                bool canMakePurchase = price <= GameCurrencyManager.instance.CurrencyAmount && !limitReached;

                unsufficientMoneyPanel.SetActive(!canMakePurchase);
                thisButton.interactable = canMakePurchase;
            }
        }

        /// <summary>
        /// Resetting poofTime restarts an effect that is still playing instead of starting a second
        /// coroutine.
        /// </summary>
        private void StartPoofEffect()
        {
            poofTime = 0;

            if (!isPoofing)
            {
                StartCoroutine(PoofEffectCoroutine());
            }
        }

        IEnumerator PoofEffectCoroutine()
        {
            isPoofing = true;

            Color color = poofEffectImage.color;

            while (poofTime < poofEffectTime)
            {
                poofTime += Time.deltaTime;
                float timeRate = Mathf.Clamp01(poofTime / poofEffectTime);
                float value = poofEffectAnimationCurve.Evaluate(timeRate);
                // The curve value drives both fade and growth. A value of 0.5 with maxSize 2 gives
                // alpha 0.5 and a scale of 2.
                color.a = 1 - value;
                poofEffectImage.color = color;
                poofEffectImage.transform.localScale = Vector3.one + Vector3.one * value * maxSize;
                yield return null;
            }

            // The image is left fully transparent after the effect, whatever the curve's last
            // sample was.
            color.a = 0;
            poofEffectImage.color = color;
            isPoofing = false;
        }
    }
}
