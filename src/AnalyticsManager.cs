/*
 * Sends Unity Analytics events for app opens, shop opens, level starts and ends, boosts and
 * purchases through static methods, and keeps per-device counters in PlayerPrefs. LevelStart
 * stores the level ID and start time in static fields that LevelEnd and MakeBoost read, so it must
 * run first for those events to carry real values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager Instance;
	public static string CurrentLevelID;
	void Awake()
	{
		Instance = this;
	}
	void OnDestroy()
	{
		Instance = null;
	}
	/// <summary>
	/// Unix seconds set by LevelStart; it stays 0 until then, so an earlier LevelEnd reports the
	/// seconds since 1970.
	/// </summary>
	static int _lastLevelStartTime;

	void Init()
	{
		AppOpen();
		ShopOpen();
		LevelStart("1");
		LevelEnd();
		MakeBoost();
	}



	/// <summary>
	/// Forwards the product's store ID, the given value and the product's ISO currency code.
	/// </summary>
	public static void Transaction(Product product, decimal value)
	{
		Analytics.Transaction(
			product.definition.id,
			value,
			product.metadata.isoCurrencyCode);
	}

	public static void AppOpen()
	{
		int appOpenCurrentValue = PlayerPrefs.GetInt(CustomEvents.AppOpensCount.ToString(), 0);
		// Read, increment and write back, so the first open stores and reports 1.
		appOpenCurrentValue++;
		PlayerPrefs.SetInt(CustomEvents.AppOpensCount.ToString(), appOpenCurrentValue);
		Analytics.CustomEvent(CustomEvents.AppOpensCount.ToString(),
			new Dictionary<string, object>()
			{
				{ "count", appOpenCurrentValue}
			});
	}

	public static void ShopOpen()
	{
		int shopOpenCurrentValue = PlayerPrefs.GetInt(CustomEvents.ShopOpensCount.ToString(), 0);
		shopOpenCurrentValue++;
		PlayerPrefs.SetInt(CustomEvents.ShopOpensCount.ToString(), shopOpenCurrentValue);
		Analytics.CustomEvent(CustomEvents.ShopOpensCount.ToString(),
			new Dictionary<string, object>()
			{
				{ "count", shopOpenCurrentValue}
			});
	}

	public static void LevelStart(string levelID)
	{
		CurrentLevelID = levelID;
		// Whole seconds since the Unix epoch, cast to int.
		_lastLevelStartTime = (int)(DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;

		// The key has levelID appended, so "3" and "4" get separate counters, but the event name
		// does not.
		int levelOpenCurrentValue = PlayerPrefs.GetInt(CustomEvents.LevelOpenCount.ToString() + levelID, 0);
		levelOpenCurrentValue++;
		PlayerPrefs.SetInt(CustomEvents.LevelOpenCount.ToString() + levelID, levelOpenCurrentValue);
		Analytics.CustomEvent(CustomEvents.LevelOpenCount.ToString(),
			new Dictionary<string, object>()
			{
				{ "levelid", levelID}, { "count", levelOpenCurrentValue}
			});
	}

	public static void LevelEnd()
	{
		int t_nowSeconds = (int)(DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;

		// For example, a start at 1000 and an end at 1045 report 45.
		int levelTimeCurrentValue = t_nowSeconds - _lastLevelStartTime;
		Analytics.CustomEvent(CustomEvents.LevelTime.ToString(),
			new Dictionary<string, object>()
			{
				{ "levelid", CurrentLevelID}, {"time",levelTimeCurrentValue},
			});
	}

	public static void MakeBoost()
	{
		// CurrentLevelID is null until LevelStart has been called.
		Analytics.CustomEvent(CustomEvents.MakeBoost.ToString(),
			new Dictionary<string, object>()
			{
				{ "levelid", CurrentLevelID},
			});
	}
}
