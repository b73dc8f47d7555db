/*
 * Grants currency for the time since the game last saved its online time. Start compares the
 * stored "LOT" timestamp with now and, if the gap is long enough, runs a coroutine. The coroutine
 * shows a popup, waits for a normal or doubled collect event, then counts the amount into
 * GameCurrencyManager over rewardEffectTime. The timestamp is written again on collecting and on
 * each return to Menu after the check, and a rewarded video can raise the doubled collect event.
 */
using System;
using System.Collections;
using System.Globalization;
using TMPro;
using UI;
using UnityEngine;
using Utilities;

namespace GlobalManagers
{
    public class OfflineEarningsManager : GameStateChangeListener
    {
        [SerializeField] private float baseEarningsPerSecond;
        [SerializeField] private int maxDeltaSeconds;
        [SerializeField] private int minDeltaSeconds;
        [SerializeField] private float rewardEffectTime;

        /// <summary>
        /// Static so it survives scene reloads, letting the reward check run only once per
        /// application run.
        /// </summary>
        private static bool wasRewarded;

        public const double Divisor = 1000000.0;


        void Start()
        {
            // A first launch has no saved time, so it just records one and skips the reward.
            if (!PlayerPrefs.HasKey("LOT"))
            {
                SaveLastOnlineTime();
                wasRewarded = true;
            }

            if (wasRewarded)
                return;

            wasRewarded = true;

            float loadedTimestamp = PlayerPrefs.GetFloat("LOT");
            // Timestamps are total seconds modulo Divisor so they fit a float; a gap that crosses
            // a wrap gives a negative difference, which the clamp turns into 0.
            float currentTimestamp =
                (float) (TimeSpan.FromTicks(System.DateTime.Now.Ticks).TotalSeconds % Divisor);

            float deltaSeconds = Mathf.Clamp((int) (currentTimestamp - loadedTimestamp), 0, maxDeltaSeconds);

            if (deltaSeconds < minDeltaSeconds)
            {
                return;
            }

            // E.g. 600 s at 0.5 per second with rate 2 gives 600 currency.
            int currencyAmount = (int) (deltaSeconds * baseEarningsPerSecond * UpgradesManager.instance.OfflineBonusRate);

            StartCoroutine(OfflineEarningsRewardCoroutine(currencyAmount));
        }

        IEnumerator OfflineEarningsRewardCoroutine(float currencyAmount)
        {
            UIManager.instance.ShowOfflineEarningsPopup((int) currencyAmount);
            var eventData = new UIEventData();
            yield return EventsManager.instance.WaitForEvents(new[] { UIEventType.CollectEarnings, UIEventType.CollectDoubleEarnings}, eventData);
            UIManager.instance.ApplyOfflineEarningsRewardEffect();

            SaveLastOnlineTime();
            
            if (eventData.EventType == UIEventType.CollectDoubleEarnings)
            {
                currencyAmount *= 2;
                UIManager.instance.OfflineEarningsText.text = currencyAmount.ToString(CultureInfo.InvariantCulture);
            }
            
            // Counting down at this speed makes the animation last about rewardEffectTime seconds:
            // 300 over 3 s is 100 per second, about 1.7 per frame at 60 fps.
            float rewardEffectSpeed = currencyAmount / rewardEffectTime;

            // Computed before the loop because the per-frame int casts drop fractions; the exact
            // total is set once the countdown ends.
            var finalCurrencyAmount = (int) (GameCurrencyManager.instance.CurrencyAmount + currencyAmount);

            while (currencyAmount > 1)
            {
                float deltaCurrencyAmount = currencyAmount - Mathf.Clamp(currencyAmount - Time.deltaTime * rewardEffectSpeed, 0, currencyAmount);
                currencyAmount -= deltaCurrencyAmount;

                UIManager.instance.OfflineEarningsText.text = ((int) currencyAmount).ToString();

                GameCurrencyManager.instance.CurrencyAmount =
                    (int) (GameCurrencyManager.instance.CurrencyAmount + deltaCurrencyAmount);

                yield return null;
            }

            UIManager.instance.OfflineEarningsText.text = "0";
            GameCurrencyManager.instance.CurrencyAmount = finalCurrencyAmount;
            UpgradesManager.instance.OnUpgradePurchase(false);

            yield return new WaitForSeconds(1);

            UIManager.instance.DisableOfflineEarningsPopup();
        }

        protected override void OnGameStateChange(GameState gameState)
        {
            if (gameState == GameState.Menu && wasRewarded)
                SaveLastOnlineTime();
        }

        private void SaveLastOnlineTime()
        {
            PlayerPrefs.SetFloat("LOT", (float) (TimeSpan.FromTicks(System.DateTime.Now.Ticks).TotalSeconds % Divisor));
            PlayerPrefs.Save();
            
            LocalNotificationsManager.ClearLocalNotifications();
            LocalNotificationsManager.ScheduleOfflineEarningNotification();
        }

        public void RequestRewardedVideo()
        {
            if (VoodooSauceManager.IsRewardedVideoAvailable)
                VoodooSauceManager.ShowRewardedVideo(OnRewardedVideoFinished);
        }

        private void OnRewardedVideoFinished(bool success)
        {
            if (success)
                EventsManager.instance.RegisterEvent(UIEventType.CollectDoubleEarnings);
        }
    }
}
