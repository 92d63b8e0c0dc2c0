using System.Globalization;
using UnityEngine;
using Velrilix.Library.Animation;

/// <summary>
/// Number and text formatting for labels.
/// </summary>
public static class TextHelper
{
	private static readonly string[] s_suffixes = { "", "K", "M", "B", "T" };

	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string AddThousandsSeperators(long value)
	{
		return value.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// 1234567 gives "1 234 567".
	/// </summary>
	public static string AddSpaceToThousands(long value)
	{
		return AddThousandsSeperators(value).Replace(',', ' ');
	}

	/// <summary>
	/// Values below the threshold in full with separators; from the threshold on, in thousands
	/// (K), millions (M), billions (B) or trillions (T) with at most maxDecimals and at least
	/// minDecimals decimals: 1234567 with 2 decimals gives "1.23M".
	/// </summary>
	public static string AbbreviateWithThousandsThreshold(double value, double threshold = 1000, int maxDecimals = 1, int minDecimals = 0)
	{
		if (System.Math.Abs(value) < threshold)
		{
			return AddThousandsSeperators((long)value);
		}

		int suffix = 0;
		while (System.Math.Abs(value) >= 1000 && suffix < s_suffixes.Length - 1)
		{
			value /= 1000;
			suffix++;
		}
		string format = "0." + new string('0', minDecimals) + new string('#', System.Math.Max(0, maxDecimals - minDecimals));
		double factor = System.Math.Pow(10, maxDecimals);
		return (System.Math.Floor(value * factor) / factor).ToString(format, CultureInfo.InvariantCulture) + s_suffixes[suffix];
	}

	/// <summary>
	/// Whole thousands or millions abbreviated ("5K", "2M"), anything else in full ("1,500").
	/// </summary>
	public static string AbbreviateQuantityWhenPossible(long quantity)
	{
		if (quantity != 0 && quantity % 1000000 == 0)
		{
			return (quantity / 1000000) + "M";
		}
		if (quantity != 0 && quantity % 1000 == 0)
		{
			return (quantity / 1000) + "K";
		}
		return AddThousandsSeperators(quantity);
	}

	/// <summary>
	/// 1 gives "1st", 2 "2nd", 3 "3rd", 11 "11th", 22 "22nd".
	/// </summary>
	public static string GetRanking(int rank)
	{
		string suffix = "th";
		if (rank % 100 < 11 || rank % 100 > 13)
		{
			switch (rank % 10)
			{
				case 1: suffix = "st"; break;
				case 2: suffix = "nd"; break;
				case 3: suffix = "rd"; break;
			}
		}
		return rank + suffix;
	}

	public static string ToUpperFirstCharacter(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return char.ToUpper(text[0]) + text.Substring(1);
	}

	public static string UnderscoresToSpaces(string text)
	{
		return text.Replace('_', ' ');
	}

	/// <summary>
	/// Pops the label up by a fifth and back to its scale, half the duration each way.
	/// </summary>
	public static void BounceText(BPText text, float delay, float duration, VelrilixAnimEaseType easeType)
	{
		Vector3 scale = text.transform.localScale;
		VelrilixAnim.Get().BounceScale(text.gameObject, scale, scale * 1.2f, duration * 0.5f, duration * 0.5f, null, delay, easeType, easeType);
	}
}
