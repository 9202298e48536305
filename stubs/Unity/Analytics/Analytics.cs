// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics): logs each event and keeps it in Events for tests.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public sealed record AnalyticsEvent(string Name, IDictionary<string, object> Parameters);

    public static class Analytics
    {
        // Test hook: the events sent since the last Engine.Reset.
        public static readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

        static Analytics()
        {
            Engine.Resetting += Events.Clear;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[Analytics] " + customEventName + " " + string.Join(", ", eventData ?? new Dictionary<string, object>()));
            Events.Add(new AnalyticsEvent(customEventName, eventData));
            // Always Ok here, whereas Unity Analytics can refuse an event, for example when
            // analytics is disabled.
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            return Transaction(productId, amount, currency, null, null);
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return CustomEvent("Transaction", new Dictionary<string, object>
            {
                { "productId", productId }, { "amount", amount }, { "currency", currency }, { "receipt", receiptPurchaseData }, { "signature", signature }
            });
        }
    }
}
