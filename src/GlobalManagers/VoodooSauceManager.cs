/*
 * Static members pass rewarded video, cross-promotion and availability queries straight to the
 * SDK, so they work before any instance exists. Only OnGameOverScreenPass needs the instance that
 * Awake publishes.
 */
using System;
using UnityEngine;

namespace GlobalManagers
{
    /// <summary>
    /// Hands ad calls on to the VoodooSauce SDK.
    /// </summary>
    public class VoodooSauceManager : MonoBehaviour
    {
        public static VoodooSauceManager instance;

        public static bool IsRewardedVideoAvailable
        {
            get { return VoodooSauce.IsRewardedVideoAvailable(); }
        }

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// onFinished receives the SDK's bool result.
        /// </summary>
        public static void ShowRewardedVideo(Action<bool> onFinished)
        {
            VoodooSauce.ShowRewardedVideo(onFinished);
        }

        public static void ShowCrossPromo()
        {
            VoodooSauce.ShowCrossPromo();
        }

        public static void HideCrossPromo()
        {
            VoodooSauce.HideCrossPromo();
        }

        public void OnGameOverScreenPass()
        {
            // The no-ads purchase turns interstitials off.
            if (!VoodooSauce.IsPremium())
                VoodooSauce.ShowInterstitial();
        }
    }
}
