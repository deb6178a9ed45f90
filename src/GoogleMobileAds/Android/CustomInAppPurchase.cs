/*
 * Wraps an Android Java purchase object: reading ProductId calls its getProductId method, and
 * RecordResolution passes the enum to recordResolution as an int.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Android
{
    internal class CustomInAppPurchase : ICustomInAppPurchase
    {
        private AndroidJavaObject purchase;

        public CustomInAppPurchase(AndroidJavaObject purchase)
        {
            this.purchase = purchase;
        }

        public string ProductId
        {
            get
            {
                return purchase.Call<string>("getProductId");
            }
        }
        public void RecordResolution (PurchaseResolutionType resolution)
        {
            purchase.Call ("recordResolution", (int)resolution);
        }
    }
}
