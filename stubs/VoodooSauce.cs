// Stand-in for the VoodooSauce SDK (ads, billing, privacy, cohorts), which no registry serves.
// Billing answers unpaid: Purchase reports a failure to the registered delegate, RestorePurchases
// restores nothing, and IsPremium stays false until EnablePremium. A rewarded video is ready and
// reports it was watched, unless the environment variable NO_REWARDED_VIDEO is 1; interstitials
// and cross promotion only print a line.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    private static IPurchaseDelegate purchaseDelegate;
    private static bool isPremium;

    public static void RegisterPurchaseDelegate(IPurchaseDelegate handler) => purchaseDelegate = handler;

    public static void Purchase(string productId)
    {
        Debug.Log("[store] purchase " + productId + ": not paid");
        purchaseDelegate?.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases() => Debug.Log("[store] restore purchases: nothing to restore");

    public static bool IsPremium() => isPremium;
    public static void EnablePremium() => isPremium = true;

    /// <summary>Forgets premium, as a fresh install would; called by the host's Reset.</summary>
    internal static void Reset()
    {
        isPremium = false;
        purchaseDelegate = null;
    }

    public static bool IsGdprApplicable() => true;

    public static void ShowGDPRSettings(Action onClosed)
    {
        Debug.Log("[privacy] GDPR settings");
        onClosed?.Invoke();
    }

    public static string GetPlayerCohort() => "Tutorial";

    public static bool IsRewardedVideoAvailable() => Environment.GetEnvironmentVariable("NO_REWARDED_VIDEO") != "1";

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        bool ready = IsRewardedVideoAvailable();
        Debug.Log(ready ? "[ads] rewarded video watched" : "[ads] no rewarded video ready");
        onComplete?.Invoke(ready);
    }

    public static void ShowInterstitial() => Debug.Log("[ads] interstitial");
    public static void ShowCrossPromo() => Debug.Log("[ads] cross promo shown");
    public static void HideCrossPromo() => Debug.Log("[ads] cross promo hidden");
}
