using System;

namespace Velrilix.Framework.Casual.UserProfilers
{
	/// <summary>
	/// A targeting rule: the game's qualifier picks a profile value by its function key and tests
	/// it with one of these helpers against the operands of matching type. The rules are those of
	/// DeprecatedUserQualifierData: a threshold takes exactly one operand, a range exactly two
	/// (inclusive), and a null operand list never matches.
	/// </summary>
	public abstract class BaseQualifier
	{
		public int[] ints;
		public float[] floats;
		public string[] strings;
		public bool[] bools;

		public abstract int FunctionKey();

		public abstract bool Evaluates(BaseUserProfiler userProfiler);

		public static bool Above<T>(T value, T[] values) where T : IComparable<T>
		{
			return values != null && values.Length == 1 && value.CompareTo(values[0]) > 0;
		}

		public static bool EqualOrAbove<T>(T value, T[] values) where T : IComparable<T>
		{
			return values != null && values.Length == 1 && value.CompareTo(values[0]) >= 0;
		}

		public static bool Below<T>(T value, T[] values) where T : IComparable<T>
		{
			return values != null && values.Length == 1 && value.CompareTo(values[0]) < 0;
		}

		public static bool EqualOrBelow<T>(T value, T[] values) where T : IComparable<T>
		{
			return values != null && values.Length == 1 && value.CompareTo(values[0]) <= 0;
		}

		public static bool Between<T>(T value, T[] values) where T : IComparable<T>
		{
			return values != null && values.Length == 2 && values[0].CompareTo(value) <= 0 && value.CompareTo(values[1]) <= 0;
		}

		public static bool Any<T>(T value, T[] values)
		{
			return values != null && Array.IndexOf(values, value) >= 0;
		}

		/// <summary>
		/// An empty list gives true; a null list false.
		/// </summary>
		public static bool NotAny<T>(T value, T[] values)
		{
			return values != null && Array.IndexOf(values, value) < 0;
		}

		/// <summary>
		/// True when the predicate holds for one of the values.
		/// </summary>
		public static bool Any<T>(Func<T, bool> predicate, T[] values)
		{
			return CountMatches(predicate, values) > 0;
		}

		/// <summary>
		/// True when the predicate holds for none of the values (an empty list included).
		/// </summary>
		public static bool NotAny<T>(Func<T, bool> predicate, T[] values)
		{
			return CountMatches(predicate, values) == 0;
		}

		/// <summary>
		/// True when the predicate holds for every value (an empty list included).
		/// </summary>
		public static bool All<T>(Func<T, bool> predicate, T[] values)
		{
			return values != null && CountMatches(predicate, values) == values.Length;
		}

		/// <summary>
		/// True when the predicate fails for at least one value; an empty list gives false.
		/// </summary>
		public static bool NotAll<T>(Func<T, bool> predicate, T[] values)
		{
			int matches = CountMatches(predicate, values);
			return values != null && matches >= 0 && matches < values.Length;
		}

		/// <summary>
		/// How many values the predicate holds for; -1 when there is no list or predicate, or the
		/// predicate throws (logged), so every helper then fails.
		/// </summary>
		private static int CountMatches<T>(Func<T, bool> predicate, T[] values)
		{
			if (values == null || predicate == null)
			{
				return -1;
			}
			int matches = 0;
			foreach (T value in values)
			{
				try
				{
					if (predicate(value))
					{
						matches++;
					}
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log("Error calling predicate for qualifier:" + e.Message);
					return -1;
				}
			}
			return matches;
		}

		public static bool OnAnyListedBuildVersion(BaseUserProfiler userProfiler, string[] versions)
		{
			if (versions == null)
			{
				return false;
			}
			foreach (string version in versions)
			{
				if (CompareBuildVersion(userProfiler, version) == 0)
				{
					return true;
				}
			}
			return false;
		}

		public static bool NotOnAnyListedBuildVersion(BaseUserProfiler userProfiler, string[] versions)
		{
			return versions != null && !OnAnyListedBuildVersion(userProfiler, versions);
		}

		public static bool BuildVersionAbove(BaseUserProfiler userProfiler, string[] versions)
		{
			return versions != null && versions.Length == 1 && CompareBuildVersion(userProfiler, versions[0]) > 0;
		}

		public static bool BuildVersionEqualOrAbove(BaseUserProfiler userProfiler, string[] versions)
		{
			return versions != null && versions.Length == 1 && CompareBuildVersion(userProfiler, versions[0]) >= 0;
		}

		public static bool BuildVersionBelow(BaseUserProfiler userProfiler, string[] versions)
		{
			return versions != null && versions.Length == 1 && CompareBuildVersion(userProfiler, versions[0]) < 0;
		}

		public static bool BuildVersionEqualOrBelow(BaseUserProfiler userProfiler, string[] versions)
		{
			return versions != null && versions.Length == 1 && CompareBuildVersion(userProfiler, versions[0]) <= 0;
		}

		public static bool BuildVersionBetween(BaseUserProfiler userProfiler, string[] versions)
		{
			return versions != null && versions.Length == 2 && CompareBuildVersion(userProfiler, versions[0]) >= 0 && CompareBuildVersion(userProfiler, versions[1]) <= 0;
		}

		/// <summary>
		/// The player's build version against the given one, as major.minor.patch numbers.
		/// </summary>
		private static int CompareBuildVersion(BaseUserProfiler userProfiler, string version)
		{
			return new Version(userProfiler.BuildVersion()).CompareTo(new Version(version));
		}
	}
}
