/*
 * Bridges the VoodooSauce purchase API: it registers itself as the purchase delegate, exposes
 * buying and restoring the no-ads product, and on a completed no-ads purchase enables premium and
 * hides the no-ads button.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UI;

namespace GlobalManagers
{
    public class PurchasesManager : MonoBehaviour, IPurchaseDelegate
    {
        public static PurchasesManager instance;
    
        private const string NoAdsProductId = "io.voodoo.no.ads";

        void Awake()
        {
            instance = this;
        
            VoodooSauce.RegisterPurchaseDelegate(this);
            // Kept across scene loads so the registered delegate stays alive after restarts.
            DontDestroyOnLoad(this);
        }

        public void PurchaseNoAds()
        {
            VoodooSauce.Purchase(NoAdsProductId);
        }

        public void RestorePurchases()
        {
            VoodooSauce.RestorePurchases();
        }

        public void OnInitializeSuccess() {}

        public void OnInitializeFailure(InitializationFailureReason reason) {}

        public void OnPurchaseComplete(string productId)
        {
            // The premium check keeps a repeated completion from running the premium switch again.
            if (productId == NoAdsProductId && !VoodooSauce.IsPremium())
            {
                VoodooSauce.EnablePremium();

                UIManager.instance.HideNoAdsButton();
            }
        }

        public void OnPurchaseFailure(string productId, PurchaseFailureReason reason) {}
    }
}
