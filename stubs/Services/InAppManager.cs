// Stand-in for the store's billing, which can't be reached here: every purchase is unpaid. Only a
// test's own call to MarkPaid makes a product paid.
using System.Collections.Generic;
using UnityEngine;

namespace net.priririx.dotdouble
{
    public class InAppManager : Singleton<InAppManager>
    {
        public const string pNoAds = "no_ads";

        private readonly HashSet<string> paid = new HashSet<string>();

        public void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        public void BuyProductID(string productId)
        {
            if (paid.Contains(productId))
            {
                Deliver(productId);
            }
            else
            {
                Debug.Log("Store: purchase of " + productId + " failed, not paid");
            }
        }

        public void RestorePurchases()
        {
            foreach (string productId in paid)
            {
                Deliver(productId);
            }
            if (paid.Count == 0)
            {
                Debug.Log("Store: nothing to restore");
            }
        }

        private void Deliver(string productId)
        {
            Debug.Log("Store: " + productId + " paid");
            if (productId == pNoAds)
            {
                GameResourcesManager.Instance.IsNoAds = true;
            }
        }
    }
}
