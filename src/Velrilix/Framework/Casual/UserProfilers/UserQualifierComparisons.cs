/*
 * Static comparison helpers that test value against sourceValue: int and float overloads for
 * strict and inclusive above and below, plus equality for int, bool, float and string.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.UserProfilers
{
	public static class UserQualifierComparisons
	{
		public static bool Above(int value, int sourceValue)
		{
			return value > sourceValue;
		}

		public static bool Above(float value, float sourceValue)
		{
			return value > sourceValue;
		}

		public static bool EqualOrAbove(int value, int sourceValue)
		{
			return value >= sourceValue;
		}

		public static bool EqualOrAbove(float value, float sourceValue)
		{
			return value >= sourceValue;
		}

		public static bool Below(int value, int sourceValue)
		{
			return value < sourceValue;
		}

		public static bool Below(float value, float sourceValue)
		{
			return value < sourceValue;
		}

		public static bool EqualOrBelow(int value, int sourceValue)
		{
			return value <= sourceValue;
		}

		public static bool EqualOrBelow(float value, float sourceValue)
		{
			return value <= sourceValue;
		}

		public static bool Equal(int value, int sourceValue)
		{
			return value == sourceValue;
		}

		public static bool Equal(bool value, bool sourceValue)
		{
			return value == sourceValue;
		}

		/// <summary>
		/// Floats count as equal when they differ by less than 0.001, so Equal(1.0f, 1.0005f) is
		/// true but Equal(1.0f, 1.002f) is false.
		/// </summary>
		public static bool Equal(float value, float sourceValue)
		{
			if (Mathf.Abs(sourceValue - value) < 0.001f)
			{
				return true;
			}

			return false;
		}

		public static bool Equal(string value, string sourceValue)
		{
			// The comparison ignores case because both sides are lowercased, and a null argument
			// throws NullReferenceException from ToLower.
			return value.ToLower() == sourceValue.ToLower();
		}
	}
}
