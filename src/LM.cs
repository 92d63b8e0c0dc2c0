using System.Text.RegularExpressions;
using Velrilix.Framework.Casual;

/// <summary>
/// Short access to the game's translations. Keys are the English text with a "BP#" prefix.
/// </summary>
public static class LM
{
	public static string Text(string key, string defaultText = null)
	{
		Localizations localization = Localizations.Get();
		if (localization != null)
		{
			return localization.TranslateString(key, defaultText);
		}
		if (defaultText != null)
		{
			return defaultText;
		}
		return (key != null && key.StartsWith("BP#")) ? key.Substring(3) : key;
	}

	/// <summary>
	/// The translation when it is written in the Latin alphabet (for fonts that have only those
	/// letters), else the English text.
	/// </summary>
	public static string TextRoman(string key)
	{
		string text = Text(key);
		if (Regex.IsMatch(text, @"^[\p{IsBasicLatin}\p{IsLatin-1Supplement}\p{IsLatinExtended-A}\p{IsLatinExtended-B}\p{IsGeneralPunctuation}\p{IsCurrencySymbols}]*$"))
		{
			return text;
		}
		return (key != null && key.StartsWith("BP#")) ? key.Substring(3) : key;
	}
}
