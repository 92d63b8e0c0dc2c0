/*
 * Lists the older combined qualifier checks, each naming a user value and a comparison together,
 * with values set in steps that leave gaps.
 */
using System;

namespace Velrilix.Framework.Casual.UserProfilers
{
	/// <summary>
	/// Marking the enum Obsolete makes the compiler warn with this message wherever it is used, but
	/// the build still succeeds.
	/// </summary>
	[Obsolete("Use the comparitor values instead")]
	public enum QualifierFunction
	{
		Invalid,
		/// <summary>
		/// Implicit members count up from the last explicit value, so this one is 10 and the next
		/// two are 11 and 12.
		/// </summary>
		LastCompletedStageEqualsAnyListed = 10,
		LastCompletedStageNotEqualsAnyListed,
		CannotAffordStageMinimumBet,
		LevelEqualsAnyListed = 13,
		LevelNotEqualsAnyListed,
		/// <summary>
		/// Value 15 is skipped, so LevelBelow is 17 and LevelEqualOrBelow is 18; inserting a member
		/// here would shift both.
		/// </summary>
		LevelEqualOrAbove = 16,
		LevelBelow,
		LevelEqualOrBelow,
		XPEqualOrAbove = 21,
		XPBelow,
		UnlockedAnyStagesListed = 25,
		NotUnlockedAnyStagesListed,
		UnlockedAllStagesListed,
		NotUnlockedAllStagesListed,
		DailyBonusAmountEqualOrAbove = 32,
		DailyBonusAmountEqualOrBelow = 34,
		DailyBonusMaximumEqualOrAbove = 39,
		DailyBonusMaximumEqualOrBelow = 41,
		HasAnyItemListed = 43,
		NotHaveAnyItemListed,
		HasAllItemsListed,
		NotHaveAllItemsListed,
		HardCurrencyEqualOrAbove = 48,
		HardCurrencyEqualOrBelow = 50,
		SoftCurrencyEqualOrAbove = 53,
		SoftCurrencyEqualOrBelow = 55,
		TimeSinceLastPurchaseEqualOrAbove = 58,
		TimeSinceLastPurchaseEqualOrBelow = 60,
		LastIAPValueEqualOrAbove = 63,
		LastIAPValueBelow,
		LastIAPValueEqualOrBelow,
		IAPMaximumEqualOrAbove = 68,
		IAPMaximumEqualOrBelow = 70,
		/// <summary>
		/// IAPAverageAbove is 72, so the three members after it take 73, 74 and 75.
		/// </summary>
		IAPAverageAbove = 72,
		IAPAverageEqualOrAbove,
		IAPAverageBelow,
		IAPAverageEqualOrBelow,
		IAPTotalEqualOrAbove = 78,
		IAPTotalBelow,
		IAPTotalEqualOrBelow,
		HardCurrencyIAPMaximumEqualOrAbove = 83,
		HardCurrencyIAPMaximumEqualOrBelow = 85,
		HardCurrencyIAPAverageEqualOrAbove = 88,
		HardCurrencyIAPAverageEqualOrBelow = 90,
		SoftCurrencyIAPMaximumEqualOrAbove = 93,
		SoftCurrencyIAPMaximumEqualOrBelow = 95,
		SoftCurrencyIAPAverageEqualOrAbove = 98,
		SoftCurrencyIAPAverageEqualOrBelow = 100,
		TimeSinceLastLoginEqualOrAbove = 103,
		TimeSinceLastLoginEqualOrBelow = 105,
		/// <summary>
		/// PlayedFirstGame stands alone at 113 and has no comparison in its name.
		/// </summary>
		PlayedFirstGame = 113,
		SessionStartHardCurrencyEqualOrAbove = 115,
		SessionStartHardCurrencyEqualOrBelow = 117,
		PercentOfSessionStartHardCurrencyEqualOrAbove = 120,
		PercentOfSessionStartHardCurrencyEqualOrBelow = 122,
		SessionStartSoftCurrencyEqualOrAbove = 125,
		SessionStartSoftCurrencyEqualOrBelow = 127,
		PercentOfSessionStartSoftCurrencyEqualOrAbove = 130,
		PercentOfSessionStartSoftCurrencyEqualOrBelow = 132,
		LastIAPName = 135,
	}
}
