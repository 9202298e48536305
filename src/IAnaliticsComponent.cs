/*
 * Contract for an analytics backend that logs custom events with named parameters, purchase
 * transactions with amount, currency, receipt data and signature, and exceptions with their Unity
 * log type.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IAnaliticsComponent
{
	void LogCustomEvent(string eventName, Dictionary<string, object> parameters);

	void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature);

	void LogException(string condition, string stackTrace, LogType type);
}
