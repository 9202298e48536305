// Stand-in for UnityEngine.Purchasing.Security (Unity IAP receipt validation): accepts only receipts that the stand-in store signed.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.MiniJSON;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, string transactionID, string purchaseToken)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseToken = purchaseToken;
        }

        public string productID { get; }

        public string transactionID { get; }

        public string purchaseToken { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        private readonly string m_bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Dictionary<string, object> purchase;
            try
            {
                var receipt = (Dictionary<string, object>)Json.Deserialize(unityIAPReceipt);
                var payload = (Dictionary<string, object>)Json.Deserialize((string)receipt["Payload"]);
                string json = (string)payload["json"];
                // Receipts from any store but Google Play count as unsigned here, so Apple
                // receipts fail too.
                bool signed = (string)receipt["Store"] == GooglePlay.Name && UnityPurchasing.Sign(json) == (string)payload["signature"];
                purchase = signed ? (Dictionary<string, object>)Json.Deserialize(json) : null;
            }
            catch (Exception e) when (e is InvalidCastException || e is KeyNotFoundException || e is NullReferenceException)
            {
                throw new IAPSecurityException("Invalid receipt data: " + e.Message);
            }
            if (purchase == null)
            {
                throw new IAPSecurityException("Invalid receipt signature");
            }
            if ((string)purchase["packageName"] != m_bundleId)
            {
                throw new IAPSecurityException("Receipt for another application: " + purchase["packageName"]);
            }
            return new IPurchaseReceipt[] { new GooglePlayReceipt((string)purchase["productId"], (string)purchase["orderId"], (string)purchase["purchaseToken"]) };
        }
    }

    // The project's obfuscated store keys; the stand-in store signs with its own key, so these are blank.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
