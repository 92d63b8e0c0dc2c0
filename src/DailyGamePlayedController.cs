/*
 * Tracks a once-per-period bonus for playing a game. SetGamePlayed marks a game only while the
 * bonus is claimable, and the popup check needs both that mark and availability. CollectBonus
 * grants tokens and stores the next claim time in the daily_game_played inventory item, which
 * BonusAvailable compares against the current UTC time.
 */
using UnityEngine;
using System;
using Velrilix.Framework.Casual;
using Velrilix.Core;

public class DailyGamePlayedController : VelrilixController
{
	bool gamePlayed;
	readonly string nextClaimTimeKey = "nextClaimTime";

	public DailyGamePlayedController()
	{
	}

	int GetResetHour()
	{
		// Daylight saving is checked on the local clock, but the hour is applied as UTC in
		// GetNextClaimTime.
		return TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now) ? 15 : 16;
	}

	public void SetGamePlayed(BingoPop bingoPop)
	{
		if (BonusAvailable(bingoPop))
		{
			gamePlayed = true;
		}
	}

	public DateTime GetNextClaimTime(BingoPop bingoPop)
	{
		DateTime now = bingoPop.m_time.UtcNow();
		DateTime todayThreePM = new DateTime(now.Year, now.Month, now.Day, GetResetHour(), 0, 0, DateTimeKind.Utc);
		// With reset hour 16, at 10:00 UTC this returns 16:00 today, and at 17:00 UTC it returns
		// 16:00 tomorrow.
		return now < todayThreePM ? todayThreePM : todayThreePM.AddDays(1);
	}

	bool BonusAvailable(BingoPop bingoPop)
	{
		if (!BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid() || !BingoPop.Get().features.GetValue("daily_bonus_doubler"))
		{
			return false;
		}

		DateTime now = bingoPop.m_time.UtcNow();
		MetadataItem mdi = bingoPop.Inventory.GetItem<MetadataItem>("daily_game_played");
		// With no stored item the claim time is DateTime.MinValue, so the bonus counts as
		// available.
		DateTime nextClaimTime = DateTime.MinValue;
		if (mdi != null)
		{
			nextClaimTime = new DateTime(mdi.GetTraitDateTime(nextClaimTimeKey).Ticks,DateTimeKind.Utc);
		}
		return now >= nextClaimTime;
	}

	public bool DailyGamePlayedPopupAvailable(BingoPop bingoPop)
	{
		return gamePlayed && BonusAvailable(bingoPop);
	}

	public bool CollectBonus(BingoPop bingoPop)
	{
		bool transactionResult = bingoPop.Inventory.Transaction("tokens", GetDailyGamePlayedBonus(bingoPop), "daily_bonus_doubler", "claim_daily_bonus_doubler");
		if (transactionResult)
		{
			gamePlayed = false;
			MetadataItem mdi = bingoPop.Inventory.GetItem<MetadataItem>("daily_game_played");
			DateTime nextClaimTime = GetNextClaimTime(bingoPop);
			mdi.SetTraitValue(nextClaimTimeKey, nextClaimTime.Ticks.ToString());
		}
		return transactionResult;
	}

	public int GetDailyGamePlayedBonus(BingoPop bingoPop)
	{
		float multiplier = bingoPop.gameSettings.GetFloat("dailyGamePlayedRewardMulitplier", 1f);
		int maxBonus = bingoPop.userController.dailyBonusData.MaximumBonus();
		// Example: multiplier 1.5 and a maximum bonus of 100 give 150 tokens.
		return Mathf.RoundToInt(multiplier * maxBonus);
	}
}
