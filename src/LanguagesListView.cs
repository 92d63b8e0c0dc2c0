/*
 * Supplies the list view with one LanguageData per selectable culture, in the order the culture
 * list returns them, and names the row prefab that LanguageListItem drives.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;

public class LanguagesListView : ListView
{

	public override List<object> GetList()
	{
		var list = new List<LanguageData>
		{
		};

		List<RDCultureFunnel> cultures = BingoPop.Get().cultureFunnels.SelectableCultures();
		
		foreach(var culture in cultures)
		{
			list.Add(new LanguageData
			{
				languageCode = culture.culture,
				displayName = culture.displayName
			});
		}
		
		return ListHelper.CastToObjectList(list);
	}

	public override string PrefabPath()
	{
		return "Prefabs/LobbyView/LanguageListItem";
	}

	/// <summary>
	/// Row data read by LanguageListItem.Start; unlike the options window's language buttons, no
	/// culture is left out here.
	/// </summary>
	public class LanguageData
	{
		public string languageCode;
		public string displayName;
	}
}
