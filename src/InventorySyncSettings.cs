/*
 * Reads the inventory sync delay and maximum sync delay from game settings on first use and caches
 * them in static fields. The value -1 marks a setting as not yet read.
 */
using System;
using Velrilix.Core;
using UnityEngine;

public static class InventorySyncSettings
{
	private static readonly int DELAY_UNSET = -1;
	private static readonly int defaultSyncDelay = 5;
	private static readonly int defaultMaxSyncDelay = 20;

	private static readonly string SyncDelayKey = "InventorySyncDelay";
	private static readonly string MaxSyncDelayKey = "InventoryMaxSyncDelay";

	private static int syncDelay = DELAY_UNSET;
	private static int maxSyncDelay = DELAY_UNSET;

	public static int SyncDelay ()
	{
		if (syncDelay != DELAY_UNSET) {
			return syncDelay;
		}

		return assignSettingIfAvailable (SyncDelayKey, defaultSyncDelay, ref syncDelay);
	}

	public static int MaxSyncDelay ()
	{
		if (maxSyncDelay != DELAY_UNSET) {
			return maxSyncDelay;
		}

		return assignSettingIfAvailable (MaxSyncDelayKey, defaultMaxSyncDelay, ref maxSyncDelay);
	}

	/// <summary>
	/// A null setting returns the default without caching it, so the settings are queried again on
	/// the next call. A present value is parsed and cached. For example, "8" caches 8.
	/// Convert.ToInt32 throws on non-numeric text.
	/// </summary>
	private static int assignSettingIfAvailable (string settingKey, int defaultValue, ref int settingRef)
	{
		string val = BingoPop.Get ().gameSettings.GetString (settingKey);
		if (val != null) {
			settingRef = Convert.ToInt32 (val);
			return settingRef;
		}

		return defaultValue;
	}
}
