/*
 * A singleton over UM_InAppPurchaseManager that starts purchases and restores and routes their
 * results. Initialize builds the callback table and subscribes to the store's finish events.
 * onPurchaseFinished first tells DRABEROAdManager when the noads product succeeds, then calls the
 * callback registered for that product id, if there is one; a restore that leaves noads owned also
 * tells the ad manager.
 */
using System;
using System.Collections.Generic;
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    public class PurchaseManager : TMonoSingleton<PurchaseManager>
    {
        #region Const Fields
        private const string m_kNoAdsProductId = "noads";
        #endregion

        #region Fields
        private Dictionary<string, Action<string, bool>> m_purchaseCallbacks;
        #endregion

        public override void Initialize()
        {
            m_purchaseCallbacks = new Dictionary<string, Action<string, bool>>();
            UM_InAppPurchaseManager.OnPurchaseFinished += onPurchaseFinished;
            UM_InAppPurchaseManager.OnRestoreFinished += onRestoreFinished;
        }

        public void Purchase(string productId)
        {
            UM_InAppPurchaseManager.Purchase(productId);
        }

        public void PurchaseNoAds()
        {
            Purchase(m_kNoAdsProductId);
        }

        public void Restore()
        {
            UM_InAppPurchaseManager.RestorePurchases();
        }

        public bool IsNoAdsPurchased()
        {
            return UM_InAppPurchaseManager.IsProductPurchased(m_kNoAdsProductId);
        }

        public void SetPurchaseCallback(string productId, Action<string, bool> callback)
        {
            // Setting a callback for the same id again replaces the earlier one, and a callback
            // stays registered after it runs.
            m_purchaseCallbacks[productId] = callback;
        }

        private void onPurchaseFinished(string productId, bool isSuccess)
        {
            if (isSuccess && m_kNoAdsProductId == productId)
            {
                DRABEROAdManager.Instance.OnNoAdsPurchase();
            }

            Action<string, bool> callback;
            if (m_purchaseCallbacks.TryGetValue(productId, out callback))
            {
                callback(productId, isSuccess);
            }
        }

        private void onRestoreFinished()
        {
            // Only ownership after the restore is checked, so a noads purchase made earlier calls
            // OnNoAdsPurchase again.
            if (IsNoAdsPurchased())
            {
                DRABEROAdManager.Instance.OnNoAdsPurchase();
            }
        }
    }
}
