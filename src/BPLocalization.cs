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
			localization.ChangeLanguage(cultureCode);
		}
	}
}
