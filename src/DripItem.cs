/*
 * A time-limited item that pays a reward once per daily reset until it expires. Activate sets the
 * first collect time to now and the expiry to the next reset plus the item's day count.
 * CollectRewards pays a reward scaled by the level at purchase and moves the next collect time to
 * the coming reset. Once that reset reaches the expiry, the expiry is pulled back to now. Times
 * are Unix seconds stored as string traits.
 */
using System;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Library.Inventory;
using UnityEngine;

public class DripItem : Item
{
	public const string InventoryItemType = "DripItem";

	private static readonly string ExpiresAtTraitKey = "expires_at";
	private static readonly string NextCollectTimeTraitKey = "next_collect_time";
	private static readonly string LevelAtPurchaseTraitKey = "level_at_purchase";
	private static readonly string NumPopupsShownTraitKey = "num_popups_shown";
	private static readonly string PopupResetTimeTraitKey = "popup_reset_time";
	/// <summary>
	/// Returned when a date trait is missing or unparseable; because it is negative, an item with
	/// no expiry counts as expired under IsExpired.
	/// </summary>
	private static readonly double DateUnset = -1;
	private static readonly int SECONDS_PER_DAY = 60 * 60 * 24;

	public DripItem () {}

	public bool IsExpired(double utcNow) {
		return this.ExpiresAt() <= utcNow;
	}

	public void Activate(BingoPop bingoPop) {
		RDDripItem refData = bingoPop.dripItems.GetDripItem(m_reference);
		double currentTime = BingoPop.Get().m_time.UnixSecondsSinceEpoch();
		double nextResetTime = this.GetNextResetTime(bingoPop);
		// For example, with numDays 3 the expiry falls three days after the coming reset.
		double expirationTime = nextResetTime + refData.numDays * SECONDS_PER_DAY;

		this.SetNextCollectTime(currentTime);
		this.SetExpiryTime(expirationTime);
		// The level is captured now, so later collections scale by the purchase-time level rather
		// than the current one.
		this.SetLevelAtPurchase(BingoPop.Get().Inventory.Level);
	}

	public double ExpiresAt() {
		return this.GetDateTrait(ExpiresAtTraitKey);
	}

	public void SetExpiryTime(double expiryEpochSeconds) {
		this.SetItemTrait(ExpiresAtTraitKey, expiryEpochSeconds.ToString());
	}

	public double GetNextCollectTime() {
		return this.GetDateTrait(NextCollectTimeTraitKey);
	}

	public void SetNextCollectTime(double nextCollectTimeSeconds) {
		this.SetItemTrait(NextCollectTimeTraitKey, nextCollectTimeSeconds.ToString());
	}

	public int GetLevelAtPurchase(int fallbackLevel) {
		return this.GetTraitInt(LevelAtPurchaseTraitKey, fallbackLevel);
	}

	public void SetLevelAtPurchase(int level) {
		this.SetItemTrait(LevelAtPurchaseTraitKey, level);
	}

	public int GetNumPopupsShown() {
		return this.GetTraitInt(NumPopupsShownTraitKey, 0);
	}

	public void SetNumPopupsShown(int numPopups) {
		this.SetItemTrait(NumPopupsShownTraitKey, numPopups);
	}

	public void SetPopupResetTime(double epochSeconds) {
		this.SetItemTrait(PopupResetTimeTraitKey, epochSeconds.ToString());
	}

	public double GetPopupResetTime() {
		return this.GetDateTrait(PopupResetTimeTraitKey);
	}
	
	public void CollectRewards(BingoPop bingoPop) {
		double currentTime = bingoPop.m_time.UnixSecondsSinceEpoch();
		// A call before the next collect time does nothing, so repeated calls between two resets
		// pay only once.
		if(currentTime < this.GetNextCollectTime()) {
			return;
		}

		RDDripItem refData = bingoPop.dripItems.GetDripItem(m_reference);
		Velrilix.Framework.Casual.RewardGroup rewardGroup = bingoPop.m_rewardGroups.GetRewardGroup(refData.rewardGroupName);
		System.Collections.Generic.List<Velrilix.Framework.Casual.Reward> rewards = rewardGroup.GetRewards(bingoPop.Inventory);

		// Only the first reward of the group is paid.
		Velrilix.Framework.Casual.Reward reward = rewards[0];

		// Falls back to the current level when the purchase-level trait is missing.
		int levelAtPurchase = this.GetLevelAtPurchase(bingoPop.Inventory.Level);
		float purchaseScale = bingoPop.purchaseScales.GetPurchaseScaleForItem(reward.ItemName, levelAtPurchase);
		// The quantity is scaled, then rounded to the nearest int; for example, 100 at scale 1.25
		// pays 125.
		int scaledQuantity = Mathf.RoundToInt(reward.GetQuantity() * purchaseScale);

		bingoPop.Inventory.Transaction(reward.ItemName, scaledQuantity, "drip_item_collect", "drip_item_collect");

		// If they haven't been to the game today, we'll still show them an unelapsed next collection time
		double nextResetTime = this.GetNextResetTime(bingoPop);
		this.SetNextCollectTime(nextResetTime);

		// Expire the item if the next reset is after expirtion time and move expire time up to current time
		if(nextResetTime >= this.ExpiresAt()) {
			this.SetExpiryTime(currentTime);
		}
	}

	private double GetNextResetTime(BingoPop bingoPop) {
		DateTime utcNow = bingoPop.m_time.UtcNow();

		// The reset is at 15:00 UTC while the device's local clock is in daylight saving time, and
		// at 16:00 UTC otherwise. Today's slot is used if it is still ahead, otherwise tomorrow's.
		int utcHour = TimeZone.CurrentTimeZone.IsDaylightSavingTime(System.DateTime.Now) ? 15 : 16;
		DateTime potentialTime = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcHour, 0, 0, DateTimeKind.Utc);

		DateTime tomorrow = potentialTime.AddDays(1);
		DateTime resetTime = utcNow < potentialTime ? potentialTime : tomorrow;

		return bingoPop.m_time.UnixSecondsSinceEpoch(resetTime);
	}

	/// <summary>
	/// A date-formatted value becomes seconds since the epoch; a plain number
	/// is returned as it stands.
	/// </summary>
	private double GetDateTrait(string traitKey) {
		double unSecondsSinceEpoch = DateUnset;
		object value = this.GetViewModelValue( traitKey );
		if ( value != null )
		{
			string valueString = value.ToString();
			DateTime utcDateTime;
			if (DateTime.TryParse(valueString, out utcDateTime))
			{
				unSecondsSinceEpoch = CasualGame.Get().m_time.UnixSecondsSinceEpoch(CasualGame.Get().m_time.StringToDateTime(valueString, utcDateTime));
			} else if(!double.TryParse(valueString, out unSecondsSinceEpoch)) {
				unSecondsSinceEpoch = DateUnset;
			}
		}

		return unSecondsSinceEpoch;
	}
}
