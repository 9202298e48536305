using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Componente que habilita a plataforma Unity Analytics
/// </summary>
public class UAComponent : MonoBehaviour, IAnaliticsComponent
{
    /// <summary>
    /// Logs a custom event with parameters.
    /// </summary>
    public void LogCustomEvent(string eventName, System.Collections.Generic.Dictionary<string, object> parameters)
    {
        // The AnalyticsResult returned by Unity Analytics is discarded.
        Analytics.CustomEvent(eventName, parameters);
    }

    /// <summary>
    /// Logs a transaction to the Unity Analytics Events view.
    /// </summary>
    public void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
    {
        // Receipt and signature are passed through unchanged, with no checks here.
        Analytics.Transaction(productId, amount, currency, receiptPurchaseData, signature);
    }

    /// <summary>
    /// Logs an exception.
    /// </summary>
    public void LogException(string condition, string stackTrace, LogType type) { }
}
