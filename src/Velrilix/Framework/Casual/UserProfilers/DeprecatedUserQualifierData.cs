/*
 * Evaluates one user-profile condition, picked by a QualifierFunction value, against threshold or
 * list parameters supplied alongside it. LegacyEvaluates reads a single value or lookup from the
 * BaseUserProfiler and passes it, with the matching parameter list, to one of the static
 * comparison helpers below. The threshold helpers (Above, EqualOrAbove, Below, EqualOrBelow,
 * Between, Equal) expect a fixed list length and return false on a null or mis-sized list. The
 * membership helpers (Any, NotAny, All, NotAll) scan a list; string lookups arrive as predicates,
 * and any exception they throw is logged and turned into false. TryParseVersion is a separate
 * helper that logs and returns null on unparsable input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.UserProfilers
{
    public static class DeprecatedUserQualifierData
    {
        /// <summary>
        /// Each case picks which parameter list applies: stage, item and purchase-name cases read
        /// strings, level, experience, bonus, currency and time cases read ints, and purchase
        /// amount and percentage cases read floats. A parameter placed in the wrong list therefore
        /// leaves the used list null or wrongly sized, and the check returns false. A null user
        /// never qualifies.
        /// </summary>
        public static bool LegacyEvaluates(BaseUserProfiler user, QualifierFunction bingoFunctionKey, List<string> strings, List<int> ints, List<float> floats, List<bool> bools = null)
        {
            if (user == null)
                return false;

            switch(bingoFunctionKey)
            {
                // LastCompletedStage is compared by exact string equality against each listed
                // name. The Not variant also returns false when the list is null, so a missing
                // list never qualifies either way.
                case QualifierFunction.LastCompletedStageEqualsAnyListed: return Any(user.LastCompletedStage(), strings);
                case QualifierFunction.LastCompletedStageNotEqualsAnyListed: return NotAny(user.LastCompletedStage(), strings);
                // UnlockedStage and HasItem are passed as predicates and called once per listed
                // name, stopping at the first decisive answer.
                case QualifierFunction.UnlockedAnyStagesListed: return Any(user.UnlockedStage, strings);
                case QualifierFunction.NotUnlockedAnyStagesListed: return NotAny(user.UnlockedStage, strings);
                case QualifierFunction.UnlockedAllStagesListed: return All(user.UnlockedStage, strings);
                // NotAll becomes true as soon as one listed stage is locked; with an empty list it
                // is false, while NotAny on an empty list is true.
                case QualifierFunction.NotUnlockedAllStagesListed: return NotAll(user.UnlockedStage, strings);
                case QualifierFunction.HasAnyItemListed: return Any(user.HasItem, strings);
                case QualifierFunction.NotHaveAnyItemListed: return NotAny(user.HasItem, strings);
                case QualifierFunction.HasAllItemsListed: return All(user.HasItem, strings);
                case QualifierFunction.NotHaveAllItemsListed: return NotAll(user.HasItem, strings);
                case QualifierFunction.LastIAPName: return Any(user.LastIAPName(), strings);
                // The comparison is strict: with a minimum bet of 100 and 100 hard currency the
                // user can afford it and this returns false; with 99 hard currency it returns
                // true.
                case QualifierFunction.CannotAffordStageMinimumBet: return user.StageMinimumBet() > user.HardCurrency();

                // Threshold cases need exactly one value in ints. For example, LevelEqualOrAbove
                // with {10} passes at level 10 or above, while a list of two values fails every
                // threshold check.
                case QualifierFunction.LevelEqualsAnyListed: return Any(user.Level(), ints);
                case QualifierFunction.LevelNotEqualsAnyListed: return NotAny(user.Level(), ints);
                case QualifierFunction.LevelEqualOrAbove: return EqualOrAbove(user.Level(), ints);
                case QualifierFunction.LevelBelow: return Below(user.Level(), ints);
                case QualifierFunction.LevelEqualOrBelow: return EqualOrBelow(user.Level(), ints);

                case QualifierFunction.XPEqualOrAbove: return EqualOrAbove(user.XP(), ints);
                case QualifierFunction.XPBelow: return Below(user.XP(), ints);

                case QualifierFunction.DailyBonusAmountEqualOrAbove: return EqualOrAbove(user.DailyBonusAmount(), ints);
                case QualifierFunction.DailyBonusAmountEqualOrBelow: return EqualOrBelow(user.DailyBonusAmount(), ints);
                case QualifierFunction.DailyBonusMaximumEqualOrAbove: return EqualOrAbove(user.DailyBonusMaximum(), ints);
                case QualifierFunction.DailyBonusMaximumEqualOrBelow: return EqualOrBelow(user.DailyBonusMaximum(), ints);

                case QualifierFunction.HardCurrencyEqualOrAbove: return EqualOrAbove(user.HardCurrency(), ints);
                case QualifierFunction.HardCurrencyEqualOrBelow: return EqualOrBelow(user.HardCurrency(), ints);

                case QualifierFunction.SoftCurrencyEqualOrAbove: return EqualOrAbove(user.SoftCurrency(), ints);
                case QualifierFunction.SoftCurrencyEqualOrBelow: return EqualOrBelow(user.SoftCurrency(), ints);

                case QualifierFunction.TimeSinceLastLoginEqualOrAbove: return EqualOrAbove(user.TimeSinceLastLogin(), ints);
                case QualifierFunction.TimeSinceLastLoginEqualOrBelow: return EqualOrBelow(user.TimeSinceLastLogin(), ints);

                case QualifierFunction.SessionStartHardCurrencyEqualOrAbove: return EqualOrAbove(user.SessionStartHardCurrency(), ints);
                case QualifierFunction.SessionStartHardCurrencyEqualOrBelow: return EqualOrBelow(user.SessionStartHardCurrency(), ints);

                case QualifierFunction.TimeSinceLastPurchaseEqualOrAbove: return EqualOrAbove(user.TimeSinceLastPurchase(), ints);
                case QualifierFunction.TimeSinceLastPurchaseEqualOrBelow: return EqualOrBelow(user.TimeSinceLastPurchase(), ints);

                case QualifierFunction.SessionStartSoftCurrencyEqualOrAbove: return EqualOrAbove(user.SessionStartSoftCurrency(), ints);
                case QualifierFunction.SessionStartSoftCurrencyEqualOrBelow: return EqualOrBelow(user.SessionStartSoftCurrency(), ints);

                // Purchase amounts and percentages are compared against floats, so their
                // thresholds must be supplied in that list, not in ints.
                case QualifierFunction.LastIAPValueEqualOrAbove: return EqualOrAbove(user.LastIAPValue(), floats);
                case QualifierFunction.LastIAPValueBelow: return Below(user.LastIAPValue(), floats);
                case QualifierFunction.LastIAPValueEqualOrBelow: return EqualOrBelow(user.LastIAPValue(), floats);
                
                case QualifierFunction.IAPMaximumEqualOrAbove: return EqualOrAbove(user.IAPMaximum(), floats);
                case QualifierFunction.IAPMaximumEqualOrBelow: return EqualOrBelow(user.IAPMaximum(), floats);
                case QualifierFunction.IAPAverageAbove: return Above(user.IAPAverage(), floats);
                case QualifierFunction.IAPAverageEqualOrAbove: return EqualOrAbove(user.IAPAverage(), floats);
                case QualifierFunction.IAPAverageBelow: return Below(user.IAPAverage(), floats);
                case QualifierFunction.IAPAverageEqualOrBelow: return EqualOrBelow(user.IAPAverage(), floats);
                case QualifierFunction.IAPTotalEqualOrAbove: return EqualOrAbove(user.IAPTotal(), floats);
                case QualifierFunction.IAPTotalBelow: return Below(user.IAPTotal(), floats);
                case QualifierFunction.IAPTotalEqualOrBelow: return EqualOrBelow(user.IAPTotal(), floats);
                case QualifierFunction.HardCurrencyIAPMaximumEqualOrAbove: return EqualOrAbove(user.HardCurrencyIAPMaximum(), floats);
                case QualifierFunction.HardCurrencyIAPMaximumEqualOrBelow: return EqualOrBelow(user.HardCurrencyIAPMaximum(), floats);
                case QualifierFunction.HardCurrencyIAPAverageEqualOrAbove: return EqualOrAbove(user.HardCurrencyIAPAverage(), floats);
                case QualifierFunction.HardCurrencyIAPAverageEqualOrBelow: return EqualOrBelow(user.HardCurrencyIAPAverage(), floats);
                case QualifierFunction.SoftCurrencyIAPMaximumEqualOrAbove: return EqualOrAbove(user.SoftCurrencyIAPMaximum(), floats);
                case QualifierFunction.SoftCurrencyIAPMaximumEqualOrBelow: return EqualOrBelow(user.SoftCurrencyIAPMaximum(), floats);
                case QualifierFunction.SoftCurrencyIAPAverageEqualOrAbove: return EqualOrAbove(user.SoftCurrencyIAPAverage(), floats);
                case QualifierFunction.SoftCurrencyIAPAverageEqualOrBelow: return EqualOrBelow(user.SoftCurrencyIAPAverage(), floats);

                case QualifierFunction.PercentOfSessionStartHardCurrencyEqualOrAbove: return EqualOrAbove(user.PercentOfSessionStartHardCurrency(), floats);
                case QualifierFunction.PercentOfSessionStartHardCurrencyEqualOrBelow: return EqualOrBelow(user.PercentOfSessionStartHardCurrency(), floats);

                case QualifierFunction.PercentOfSessionStartSoftCurrencyEqualOrAbove: return EqualOrAbove(user.PercentOfSessionStartSoftCurrency(), floats);
                case QualifierFunction.PercentOfSessionStartSoftCurrencyEqualOrBelow: return EqualOrBelow(user.PercentOfSessionStartSoftCurrency(), floats);
            
                // Ignores every parameter list and returns the profiler's own flag.
                case QualifierFunction.PlayedFirstGame: return user.PlayedFirstGame();

                // Invalid, and any function not listed here, never qualifies.
                case QualifierFunction.Invalid:
                default:
                    return false;
            }
        }

        /// <summary>
        /// System.Version throws for null, for fewer than two components or for non-numeric parts:
        /// "1.2.3" parses, while "1" or "1.x" do not. The message is logged and null is returned,
        /// so callers must check for null.
        /// </summary>
        public static Version TryParseVersion(string version)
		{
            try {
                return new Version(version);
			}
            catch (Exception e)
            {
				Debug.Log("Error parsing qualifier build version: " + e.Message);
				return null;
            }
		}

		/// <summary>
		/// Threshold helpers take their bound from a one-element list; any other count, including
		/// empty, returns false rather than picking one of several elements.
		/// </summary>
		public static bool Above(int value, List<int> ints)
		{
    		if (ints == null || ints.Count != 1)
                return false;

			return value > ints[0];
		}

		public static bool Above(float value, List<float> floats)
		{
    		if (floats == null || floats.Count != 1)
                return false;

			return value > floats[0];
		}

		/// <summary>
		/// TimeSpan variants need four ints read as days, hours, minutes and seconds; for example,
		/// {1, 2, 30, 0} is 1 day, 2 hours and 30 minutes.
		/// </summary>
		public static bool Above(TimeSpan value, List<int> ints)
		{
			if (ints == null || ints.Count != 4)
				return false;
			
			return value > new TimeSpan(ints[0], ints[1], ints[2], ints[3]);
		}


		public static bool EqualOrAbove(int value, List<int> ints)
		{
			if (ints == null || ints.Count != 1)
				return false;

			return value >= ints[0];
		}

		public static bool EqualOrAbove(float value, List<float> floats)
		{
			if (floats == null || floats.Count != 1)
				return false;

			return value >= floats[0];
		}

		public static bool EqualOrAbove(TimeSpan value, List<int> ints)
		{
			if (ints == null || ints.Count != 4)
				return false;
			
			return value >= new TimeSpan(ints[0], ints[1], ints[2], ints[3]);
		}


		public static bool Below(int value, List<int> ints)
		{
    		if (ints == null || ints.Count != 1)
                return false;

			return value < ints[0];
		}

		public static bool Below(float value, List<float> floats)
		{
    		if (floats == null || floats.Count != 1)
                return false;

			return value < floats[0];
		}

		public static bool Below(TimeSpan value, List<int> ints)
		{
			if (ints == null || ints.Count != 4)
				return false;
			
			return value < new TimeSpan(ints[0], ints[1], ints[2], ints[3]);
		}


		public static bool EqualOrBelow(int value, List<int> ints)
		{
    		if (ints == null || ints.Count != 1)
                return false;

			return value <= ints[0];
		}

		public static bool EqualOrBelow(float value, List<float> floats)
		{
    		if (floats == null || floats.Count != 1)
                return false;

			return value <= floats[0];
		}

		public static bool EqualOrBelow(TimeSpan value, List<int> ints)
		{
			if (ints == null || ints.Count != 4)
				return false;
			
			return value <= new TimeSpan(ints[0], ints[1], ints[2], ints[3]);
		}


		/// <summary>
		/// The range is inclusive and comes from a two-element list: {5, 10} accepts 5 through 10.
		/// If the first value exceeds the second, no value passes.
		/// </summary>
		public static bool Between(int value, List<int> ints)
		{
    		if (ints == null || ints.Count != 2)
                return false;

			return ints[0] <= value && value <= ints[1];
		}

		public static bool Between(float value, List<float> floats)
		{
    		if (floats == null || floats.Count != 2)
                return false;

			return floats[0] <= value && value <= floats[1];
		}

		/// <summary>
		/// Eight ints form two day-hour-minute-second spans, with the first four as the lower bound
		/// and the last four as the upper bound.
		/// </summary>
		public static bool Between(TimeSpan value, List<int> ints)
		{
			if (ints == null || ints.Count != 8)
				return false;
			
			return new TimeSpan(ints[0], ints[1], ints[2], ints[3]) <= value && value <= new TimeSpan(ints[4], ints[5], ints[6], ints[7]);
		}


		public static bool Equal(int value, List<int> ints)
		{
    		if (ints == null || ints.Count != 1)
                return false;

			return value == ints[0];
		}

        public static bool Equal(bool value, List<bool> bools)
		{
    		if (bools == null || bools.Count != 1)
                return false;

			return value == bools[0];
		}

		/// <summary>
		/// Floats match within an absolute tolerance of 0.001 rather than by exact equality: 2.0005
		/// against {2.0} is true, and 2.002 is false.
		/// </summary>
		public static bool Equal(float value, List<float> floats)
		{
    		if (floats == null || floats.Count != 1)
                return false;

            if (Mathf.Abs(floats[0] - value) < 0.001f)
                return true;

            return false;
		}


        /// <summary>
        /// Both an empty list and a null list give false.
        /// </summary>
        public static bool Any(int value, List<int> ints)
        {
            if (ints == null)
                return false;

            foreach (int unit in ints)
            {
                if (unit == value)
                    return true;
            }

            return false;
        }

        public static bool Any(string value, List<string> strings)
        {
            if (strings == null)
                return false;

            foreach (string unit in strings)
            {
                if (unit == value)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// True only when no entry matches. An empty list gives true but a null list gives false,
        /// so Any and NotAny are both false for null.
        /// </summary>
        public static bool NotAny(int value, List<int> ints)
        {
            if (ints == null)
                return false;

            foreach (int unit in ints)
            {
                if (unit == value)
                    return false;
            }

            return true;
        }

        public static bool NotAny(string value, List<string> strings)
        {
            if (strings == null)
                return false;

            foreach (string unit in strings)
            {
                if (unit == value)
                    return false;
            }

            return true;
        }


		/// <summary>
		/// Requires every entry to equal value, so a list with two different entries can never
		/// pass. An empty list passes vacuously.
		/// </summary>
		public static bool All(int value, List<int> ints)
		{
			if (ints == null)
				return false;

			foreach (int unit in ints)
			{
				if (unit != value)
					return false;
			}

			return true;
		}

		public static bool All(string value, List<string> strings)
		{
			if (strings == null)
				return false;

			foreach (string unit in strings)
			{
				if (unit != value)
					return false;
			}

			return true;
		}

        /// <summary>
        /// The predicate is evaluated per entry in list order, and the method returns true at the
        /// first match. A predicate exception is logged and ends the scan with false, even if later
        /// entries would have matched.
        /// </summary>
        public static bool Any(Func<string, bool> predicate, List<string> strings)
        {
            if (strings == null || predicate == null)
                return false;

            foreach (string item in strings)
            {
                if (predicate == null)
                    return false;

                try {
                    if (predicate(item))
                        return true;
                }
                catch(Exception e)
                {
                    Debug.Log("Error calling predicate for qualifier:" + e.Message);
                    return false;
                }
            }

            return false;
        }


        /// <summary>
        /// A thrown predicate also yields false here, so an error counts as not qualifying rather
        /// than as "none matched".
        /// </summary>
        public static bool NotAny(Func<string, bool> predicate, List<string> strings)
        {
            if (strings == null || predicate == null)
                return false;

            foreach (string item in strings)
            {
                if (predicate == null)
                    return false;
                try
                {
                    if (predicate(item))
                        return false;
                }
                catch (Exception e)
                {
                    Debug.Log("Error calling predicate for qualifier:" + e.Message);
                    return false;
                }
            }

            return true;
        }


		/// <summary>
		/// Fails at the first entry the predicate rejects; an empty list returns true.
		/// </summary>
		public static bool All(Func<string, bool> predicate, List<string> strings)
		{
            if (strings == null || predicate == null)
                return false;

            foreach (string item in strings)
            {
                if (predicate == null)
                    return false;
                try
                {
                    if (!predicate(item))
                        return false;
                }
                catch (Exception e)
                {
                    Debug.Log("Error calling predicate for qualifier:" + e.Message);
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// True at the first rejected entry. False when every entry is accepted, when the list is
        /// empty, or when the predicate throws.
        /// </summary>
        public static bool NotAll(Func<string, bool> predicate, List<string> strings)
        {
            if (strings == null || predicate == null)
                return false;

            foreach (string item in strings)
            {
                if (predicate == null)
                    return false;
                try
                {
                    if (!predicate(item))
                        return true;
                }
                catch (Exception e)
                {
                    Debug.Log("Error calling predicate for qualifier:" + e.Message);
                    return false;
                }
            }

            return false;
        }
 	}
}
