/*
 * Lists the user values that a qualifier can test, in numbered blocks, which leaves room for each
 * block to grow without shifting the next.
 */
namespace Velrilix.Framework.Casual.UserProfilers
{
	public enum QualifierData
	{
		Invalid,
		LastCompletedStage,
		/// <summary>
		/// Value 2 is skipped: LastCompletedStage is 1 and UserLevel is 3, so this block runs up to
		/// IsInClub at 28.
		/// </summary>
		UserLevel = 3,
		XP,
		DailyBonus,
		HardCurrency,
		SoftCurrency,
		MinutesSinceLastPurchase,
		LastIAPValue,
		IAPMaximum,
		IAPAverage,
		IAPTotal,
		HardCurrencyIAPMaximum,
		HardCurrencyIAPAverage,
		HardCurrencyIAPTotal,
		SoftCurrencyIAPMaximum,
		SoftCurrencyIAPAverage,
		SoftCurrencyIAPTotal,
		MinutesSinceLastLogin,
		PlayedFirstGame,
		SessionStart_HardCurrency,
		PercentSessionStart_HardCurrency,
		SessionStart_SoftCurrency,
		PercentSessionStart_SoftCurrency,
		LastIAPName,
		DailyBonusMaximum,
		Platform,
		IsInClub,

		// RFM Stuff
		RFM = 100,
		/// <summary>
		/// These follow RFM at 100, so they are 101 to 103.
		/// </summary>
		RFM_R,
		RFM_F,
		RFM_M,

		// Spend Stuff
		TotalSpend7Day = 200,
		TotalSpend30Day,
		AverageSpend7Day,
		AverageSpend14Day,
		AverageSpend30Day,
		AverageSpend60Day,

		// History
		NumberOfDaysActive = 300,
		NumberOfPurchases,
		NumberOfDaysWithMatch,

	    //Adjust
	    AdjustNetwork = 1000,
	    /// <summary>
	    /// These follow AdjustNetwork at 1000 and take 1001 to 1006.
	    /// </summary>
	    AdjustAdGroup,
	    AdjustCampaign,
	    AdjustCreative,
	    AdjustClickLabel,
	    AdjustTrackerName,
	    AdjustTrackerToken,

	}
}
