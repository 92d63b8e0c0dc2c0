/*
 * Evaluates one targeting rule against a player profile. The constructor stores a rule kind from
 * BPQualifierFunction plus int, float, string and bool parameter arrays. Evaluates maps that kind
 * to one profile reading and one BaseQualifier comparison. Input that is not an initialized
 * BPUserProfiler fails before any reading. Counters, currencies and durations are compared against
 * ints; purchase amounts, collection progress and percentages against floats; and versions,
 * platforms, stages, items, IDs, features and purchase names against strings. No case reads the
 * bools array, and FunctionKey exposes the kind as an integer.
 */
using System;
using Velrilix.Framework.Casual.UserProfilers;
using UnityEngine;

public class BPQualifier : BaseQualifier
{
	/// <summary>
	/// Selects which branch of Evaluates runs; a value with no case there makes the qualifier
	/// evaluate false.
	/// </summary>
	public BPQualifierFunction bingoFunctionKey;

	/// <summary>
	/// Keeps references to the caller's arrays rather than copies, so later changes to them alter
	/// what Evaluates compares against. Only the array matching the kind matters: for example,
	/// LevelBetween reads only newInts, and BuildVersionBetween reads only newStrings.
	/// </summary>
	public BPQualifier(BPQualifierFunction newQualifierFunction, int[] newInts, float[] newFloats, string[] newStrings, bool[] newBools)
	{
		this.bingoFunctionKey = newQualifierFunction;
		this.ints = newInts;
		this.floats = newFloats;
		this.strings = newStrings;
		this.bools = newBools;
	}

	/// <summary>
	/// Returns the underlying value of the rule kind, so the key follows whatever numbering
	/// BPQualifierFunction defines.
	/// </summary>
	public override int FunctionKey()
	{
		return (int)this.bingoFunctionKey;
	}

	/// <summary>
	/// The order is fixed: a type check, then an initialization check, then exactly one profile
	/// reading for the chosen kind. Each case returns directly, so no two tests are ever combined.
	/// </summary>
	public override bool Evaluates(BaseUserProfiler baseUserProfiler)
	{
		// The as-cast yields null for a null argument and for any other profiler type, and both
		// end in false without an exception.
		BPUserProfiler bpuserProfiler = baseUserProfiler as BPUserProfiler;
		if (bpuserProfiler == null)
		{
			return false;
		}
		// Stops every metric call below from running on a profile that has not finished
		// initializing.
		if (!bpuserProfiler.IsInitialized())
		{
			return false;
		}
		// Cases are grouped by profile reading, and most groups repeat the same comparison helpers
		// with a different value and parameter array.
		switch (this.bingoFunctionKey)
		{
		// The seven build version rules pass the profile itself, rather than a single value,
		// together with the whole strings array.
		case BPQualifierFunction.OnAnyListedBuildVersion:
			return BaseQualifier.OnAnyListedBuildVersion(bpuserProfiler, this.strings);
		case BPQualifierFunction.NotOnAnyListedBuildVersion:
			return BaseQualifier.NotOnAnyListedBuildVersion(bpuserProfiler, this.strings);
		case BPQualifierFunction.BuildVersionAbove:
			return BaseQualifier.BuildVersionAbove(bpuserProfiler, this.strings);
		case BPQualifierFunction.BuildVersionEqualOrAbove:
			return BaseQualifier.BuildVersionEqualOrAbove(bpuserProfiler, this.strings);
		case BPQualifierFunction.BuildVersionBelow:
			return BaseQualifier.BuildVersionBelow(bpuserProfiler, this.strings);
		case BPQualifierFunction.BuildVersionEqualOrBelow:
			return BaseQualifier.BuildVersionEqualOrBelow(bpuserProfiler, this.strings);
		case BPQualifierFunction.BuildVersionBetween:
			return BaseQualifier.BuildVersionBetween(bpuserProfiler, this.strings);
		// From here on, the value comes first and the parameters second. Any and NotAny test one
		// profile value, here the platform, against the listed strings.
		case BPQualifierFunction.OnAnyListedPlatform:
			return BaseQualifier.Any<string>(bpuserProfiler.Platform(), this.strings);
		case BPQualifierFunction.NotOnAnyListedPlatform:
			return BaseQualifier.NotAny<string>(bpuserProfiler.Platform(), this.strings);
		// The last completed stage is matched as a string against the listed stage names.
		case BPQualifierFunction.LastCompletedStageEqualsAnyListed:
			return BaseQualifier.Any<string>(bpuserProfiler.LastCompletedStage(), this.strings);
		case BPQualifierFunction.LastCompletedStageNotEqualsAnyListed:
			return BaseQualifier.NotAny<string>(bpuserProfiler.LastCompletedStage(), this.strings);
		// This is the only comparison made between two profile values, with no parameters. For
		// example, a minimum bet of 500 and 300 cherries gives 500 > 300, which is true. A bet of
		// 500 with 500 cherries gives false, so holding exactly enough cherries counts as
		// affordable.
		case BPQualifierFunction.CannotAffordStageMinimumBet:
			return bpuserProfiler.StageMinimumBet() > bpuserProfiler.Cherries();
		// Level has all seven integer forms (Any, NotAny, Above, EqualOrAbove, Below,
		// EqualOrBelow, Between), all read from ints; the later families use a subset of these.
		case BPQualifierFunction.LevelEqualsAnyListed:
			return BaseQualifier.Any<int>(bpuserProfiler.Level(), this.ints);
		case BPQualifierFunction.LevelNotEqualsAnyListed:
			return BaseQualifier.NotAny<int>(bpuserProfiler.Level(), this.ints);
		case BPQualifierFunction.LevelAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.Level(), this.ints);
		case BPQualifierFunction.LevelEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.Level(), this.ints);
		case BPQualifierFunction.LevelBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.Level(), this.ints);
		case BPQualifierFunction.LevelEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.Level(), this.ints);
		case BPQualifierFunction.LevelBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.Level(), this.ints);
		// XP has only the five range forms, read from ints.
		case BPQualifierFunction.XPAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.XP(), this.ints);
		case BPQualifierFunction.XPEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.XP(), this.ints);
		case BPQualifierFunction.XPBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.XP(), this.ints);
		case BPQualifierFunction.XPEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.XP(), this.ints);
		case BPQualifierFunction.XPBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.XP(), this.ints);
		// Stage unlock rules pass UnlockedStage as a Func<string, bool> predicate instead of a
		// value, so the method is applied to the listed stage names rather than compared as one
		// value.
		case BPQualifierFunction.UnlockedAnyStagesListed:
			return BaseQualifier.Any<string>(new Func<string, bool>(bpuserProfiler.UnlockedStage), this.strings);
		case BPQualifierFunction.NotUnlockedAnyStagesListed:
			return BaseQualifier.NotAny<string>(new Func<string, bool>(bpuserProfiler.UnlockedStage), this.strings);
		// All and NotAll take the same predicate as Any and NotAny above; only the helper changes.
		case BPQualifierFunction.UnlockedAllStagesListed:
			return BaseQualifier.All<string>(new Func<string, bool>(bpuserProfiler.UnlockedStage), this.strings);
		case BPQualifierFunction.NotUnlockedAllStagesListed:
			return BaseQualifier.NotAll<string>(new Func<string, bool>(bpuserProfiler.UnlockedStage), this.strings);
		// Daily bonus amount, and the daily bonus maximum below it, both get all seven integer
		// forms against ints.
		case BPQualifierFunction.DailyBonusAmountEqualsAnyListed:
			return BaseQualifier.Any<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusAmountNotEqualsAnyListed:
			return BaseQualifier.NotAny<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusAmountAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusAmountEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusAmountBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusAmountEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusAmountBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.DailyBonusAmount(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumEqualsAnyListed:
			return BaseQualifier.Any<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumNotEqualsAnyListed:
			return BaseQualifier.NotAny<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		case BPQualifierFunction.DailyBonusMaximumBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.DailyBonusMaximum(), this.ints);
		// Item rules reuse the predicate pattern with HasItem, in the same four Any, NotAny, All
		// and NotAll forms as the stage rules.
		case BPQualifierFunction.HasAnyItemListed:
			return BaseQualifier.Any<string>(new Func<string, bool>(bpuserProfiler.HasItem), this.strings);
		case BPQualifierFunction.NotHaveAnyItemListed:
			return BaseQualifier.NotAny<string>(new Func<string, bool>(bpuserProfiler.HasItem), this.strings);
		case BPQualifierFunction.HasAllItemsListed:
			return BaseQualifier.All<string>(new Func<string, bool>(bpuserProfiler.HasItem), this.strings);
		case BPQualifierFunction.NotHaveAllItemsListed:
			return BaseQualifier.NotAll<string>(new Func<string, bool>(bpuserProfiler.HasItem), this.strings);
		// Cherries and coins have only the five range forms. Cherries is the same reading used by
		// CannotAffordStageMinimumBet.
		case BPQualifierFunction.CherriesAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.Cherries(), this.ints);
		case BPQualifierFunction.CherriesEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.Cherries(), this.ints);
		case BPQualifierFunction.CherriesBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.Cherries(), this.ints);
		case BPQualifierFunction.CherriesEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.Cherries(), this.ints);
		case BPQualifierFunction.CherriesBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.Cherries(), this.ints);
		case BPQualifierFunction.CoinsAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.Coins(), this.ints);
		case BPQualifierFunction.CoinsEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.Coins(), this.ints);
		case BPQualifierFunction.CoinsBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.Coins(), this.ints);
		case BPQualifierFunction.CoinsEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.Coins(), this.ints);
		case BPQualifierFunction.CoinsBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.Coins(), this.ints);
		// Time since last purchase is an int reading, so its bounds come from ints, not floats.
		case BPQualifierFunction.TimeSinceLastPurchaseAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.TimeSinceLastPurchase(), this.ints);
		case BPQualifierFunction.TimeSinceLastPurchaseEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.TimeSinceLastPurchase(), this.ints);
		case BPQualifierFunction.TimeSinceLastPurchaseBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.TimeSinceLastPurchase(), this.ints);
		case BPQualifierFunction.TimeSinceLastPurchaseEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.TimeSinceLastPurchase(), this.ints);
		case BPQualifierFunction.TimeSinceLastPurchaseBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.TimeSinceLastPurchase(), this.ints);
		// Purchase value rules switch to floats: the last value, then the maximum, average and
		// total, each with the five range forms.
		case BPQualifierFunction.LastIAPValueAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.LastIAPValue(), this.floats);
		case BPQualifierFunction.LastIAPValueEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.LastIAPValue(), this.floats);
		case BPQualifierFunction.LastIAPValueBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.LastIAPValue(), this.floats);
		case BPQualifierFunction.LastIAPValueEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.LastIAPValue(), this.floats);
		case BPQualifierFunction.LastIAPValueBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.LastIAPValue(), this.floats);
		case BPQualifierFunction.IAPMaximumAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.IAPMaximum(), this.floats);
		case BPQualifierFunction.IAPMaximumEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.IAPMaximum(), this.floats);
		case BPQualifierFunction.IAPMaximumBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.IAPMaximum(), this.floats);
		case BPQualifierFunction.IAPMaximumEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.IAPMaximum(), this.floats);
		case BPQualifierFunction.IAPMaximumBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.IAPMaximum(), this.floats);
		case BPQualifierFunction.IAPAverageAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.IAPAverage(), this.floats);
		case BPQualifierFunction.IAPAverageEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.IAPAverage(), this.floats);
		case BPQualifierFunction.IAPAverageBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.IAPAverage(), this.floats);
		case BPQualifierFunction.IAPAverageEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.IAPAverage(), this.floats);
		case BPQualifierFunction.IAPAverageBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.IAPAverage(), this.floats);
		case BPQualifierFunction.IAPTotalAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.IAPTotal(), this.floats);
		case BPQualifierFunction.IAPTotalEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.IAPTotal(), this.floats);
		case BPQualifierFunction.IAPTotalBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.IAPTotal(), this.floats);
		case BPQualifierFunction.IAPTotalEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.IAPTotal(), this.floats);
		case BPQualifierFunction.IAPTotalBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.IAPTotal(), this.floats);
		// Token and coin purchase maxima and averages follow the same float pattern, but they have
		// no total variants.
		case BPQualifierFunction.TokenIAPMaximumAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.TokenIAPMaximum(), this.floats);
		case BPQualifierFunction.TokenIAPMaximumEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.TokenIAPMaximum(), this.floats);
		case BPQualifierFunction.TokenIAPMaximumBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.TokenIAPMaximum(), this.floats);
		case BPQualifierFunction.TokenIAPMaximumEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.TokenIAPMaximum(), this.floats);
		case BPQualifierFunction.TokenIAPMaximumBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.TokenIAPMaximum(), this.floats);
		case BPQualifierFunction.TokenIAPAverageAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.TokenIAPAverage(), this.floats);
		case BPQualifierFunction.TokenIAPAverageEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.TokenIAPAverage(), this.floats);
		case BPQualifierFunction.TokenIAPAverageBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.TokenIAPAverage(), this.floats);
		case BPQualifierFunction.TokenIAPAverageEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.TokenIAPAverage(), this.floats);
		case BPQualifierFunction.TokenIAPAverageBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.TokenIAPAverage(), this.floats);
		case BPQualifierFunction.CoinIAPMaximumAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.CoinIAPMaximum(), this.floats);
		case BPQualifierFunction.CoinIAPMaximumEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.CoinIAPMaximum(), this.floats);
		case BPQualifierFunction.CoinIAPMaximumBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.CoinIAPMaximum(), this.floats);
		case BPQualifierFunction.CoinIAPMaximumEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.CoinIAPMaximum(), this.floats);
		case BPQualifierFunction.CoinIAPMaximumBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.CoinIAPMaximum(), this.floats);
		case BPQualifierFunction.CoinIAPAverageAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.CoinIAPAverage(), this.floats);
		case BPQualifierFunction.CoinIAPAverageEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.CoinIAPAverage(), this.floats);
		case BPQualifierFunction.CoinIAPAverageBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.CoinIAPAverage(), this.floats);
		case BPQualifierFunction.CoinIAPAverageEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.CoinIAPAverage(), this.floats);
		case BPQualifierFunction.CoinIAPAverageBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.CoinIAPAverage(), this.floats);
		// Time since last login is compared against ints, like time since last purchase.
		case BPQualifierFunction.TimeSinceLastLoginAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.TimeSinceLastLogin(), this.ints);
		case BPQualifierFunction.TimeSinceLastLoginEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.TimeSinceLastLogin(), this.ints);
		case BPQualifierFunction.TimeSinceLastLoginBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.TimeSinceLastLogin(), this.ints);
		case BPQualifierFunction.TimeSinceLastLoginEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.TimeSinceLastLogin(), this.ints);
		case BPQualifierFunction.TimeSinceLastLoginBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.TimeSinceLastLogin(), this.ints);
		// Collection completion reads MaxActiveCollectionProgress, not a value for any named
		// collection, and compares it against floats.
		case BPQualifierFunction.CollectionCompletionAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.MaxActiveCollectionProgress(), this.floats);
		case BPQualifierFunction.CollectionCompletionEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.MaxActiveCollectionProgress(), this.floats);
		case BPQualifierFunction.CollectionCompletionBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.MaxActiveCollectionProgress(), this.floats);
		case BPQualifierFunction.CollectionCompletionEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.MaxActiveCollectionProgress(), this.floats);
		case BPQualifierFunction.CollectionCompletionBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.MaxActiveCollectionProgress(), this.floats);
		// User ID matching has only the positive Any form against strings.
		case BPQualifierFunction.UserIDEqualsAnyListed:
			return BaseQualifier.Any<string>(bpuserProfiler.UserID(), this.strings);
		// Returns a boolean straight from the profile and ignores all four parameter arrays.
		case BPQualifierFunction.PlayedFirstGame:
			return bpuserProfiler.PlayedFirstGame();
		// Session start cherries use ints, while the percent rules that follow use floats.
		case BPQualifierFunction.SessionStartCherriesAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.SessionStartCherries(), this.ints);
		case BPQualifierFunction.SessionStartCherriesEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.SessionStartCherries(), this.ints);
		case BPQualifierFunction.SessionStartCherriesBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.SessionStartCherries(), this.ints);
		case BPQualifierFunction.SessionStartCherriesEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.SessionStartCherries(), this.ints);
		case BPQualifierFunction.SessionStartCherriesBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.SessionStartCherries(), this.ints);
		// Percent of session start cherries is a float reading, so Between and the other bounds
		// come from floats.
		case BPQualifierFunction.PercentOfSessionStartCherriesAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.PercentOfSessionStartCherries(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCherriesEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.PercentOfSessionStartCherries(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCherriesBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.PercentOfSessionStartCherries(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCherriesEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.PercentOfSessionStartCherries(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCherriesBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.PercentOfSessionStartCherries(), this.floats);
		// Coins mirror the cherries pair: ints for the session start amount and floats for the
		// percent.
		case BPQualifierFunction.SessionStartCoinsAbove:
			return BaseQualifier.Above<int>(bpuserProfiler.SessionStartCoins(), this.ints);
		case BPQualifierFunction.SessionStartCoinsEqualOrAbove:
			return BaseQualifier.EqualOrAbove<int>(bpuserProfiler.SessionStartCoins(), this.ints);
		case BPQualifierFunction.SessionStartCoinsBelow:
			return BaseQualifier.Below<int>(bpuserProfiler.SessionStartCoins(), this.ints);
		case BPQualifierFunction.SessionStartCoinsEqualOrBelow:
			return BaseQualifier.EqualOrBelow<int>(bpuserProfiler.SessionStartCoins(), this.ints);
		case BPQualifierFunction.SessionStartCoinsBetween:
			return BaseQualifier.Between<int>(bpuserProfiler.SessionStartCoins(), this.ints);
		case BPQualifierFunction.PercentOfSessionStartCoinsAbove:
			return BaseQualifier.Above<float>(bpuserProfiler.PercentOfSessionStartCoins(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCoinsEqualOrAbove:
			return BaseQualifier.EqualOrAbove<float>(bpuserProfiler.PercentOfSessionStartCoins(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCoinsBelow:
			return BaseQualifier.Below<float>(bpuserProfiler.PercentOfSessionStartCoins(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCoinsEqualOrBelow:
			return BaseQualifier.EqualOrBelow<float>(bpuserProfiler.PercentOfSessionStartCoins(), this.floats);
		case BPQualifierFunction.PercentOfSessionStartCoinsBetween:
			return BaseQualifier.Between<float>(bpuserProfiler.PercentOfSessionStartCoins(), this.floats);
		// Feature rules use IsFeatureEnabled as a predicate, but only in the Any form.
		case BPQualifierFunction.HasAnyListedFeatureEnabled:
			return BaseQualifier.Any<string>(new Func<string, bool>(bpuserProfiler.IsFeatureEnabled), this.strings);
		// Despite its bare name, this case tests the last purchase name against the listed strings
		// with Any.
		case BPQualifierFunction.LastIAPName:
			return BaseQualifier.Any<string>(bpuserProfiler.LastIAPName(), this.strings);
		}
		// Reached by any kind without a case above, so an unknown or newly added enum value
		// evaluates false rather than throwing.
		return false;
	}
}
