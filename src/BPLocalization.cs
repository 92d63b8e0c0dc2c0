using Velrilix.Framework.Casual;

/// <summary>
/// Brings the string table of a culture into use.
/// </summary>
public static class BPLocalization
{
	public static void DownloadCulture(string cultureCode)
	{
		Localizations localization = CasualGame.Get().m_localization;
		if (localization.GetCultureCode() != cultureCode)
		{
			// The culture of the code's language: a code of no listed language reads as English.
			localization.SetCurrentLanguage(localization.GetLanguageFromCode(cultureCode));
		}
	}
}
