/*
 * Turns a response list of theme nodes into a store keyed by name. It then answers which themes
 * are active now and what value an active theme gives for a key. ProcessJSON fills the store
 * through ParseThemeData, and both lookups read whatever GetActiveData returns.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using BingoPopGame;

public class NDThemes : BPNetworkData
{
	public override string GetDataName()
	{
		return "nd_themes";
	}

	/// <summary>
	/// Only the outer list shape is checked here; each element is still cast to a dictionary during
	/// processing.
	/// </summary>
	protected override bool ValidateResponse(ref object response)
	{
		List<object> responseList = response as List<object>;
		if (responseList == null)
		{
			return false;
		}
		
		return true;
	}

	protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
	{
		NDThemesStore NDThemesStore;
		newDataStore = NDThemesStore = new NDThemesStore();

		foreach (Dictionary<string, object> node in (List<object>)response)
		{
			ThemeData data = ParseThemeData(node);
			// Themes are keyed by name, so a later entry with the same name replaces an earlier
			// one, and nodes without a name all share the empty-string key.
			NDThemesStore.themes[data.name ?? string.Empty] = data;
		}
		
		return true;
	}

	private ThemeData ParseThemeData(Dictionary<string, object> node)
	{
		ThemeData theme = new ThemeData();

		if (node.ContainsKeyAndValueNotNull("name"))
		{
			theme.name = node["name"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("start"))
		{
			theme.start = BingoPop.Get().m_time.StringToDateTime(node["start"].ToString(), DateTime.MaxValue);
		}
		if (node.ContainsKeyAndValueNotNull("end"))
		{
			theme.end = BingoPop.Get().m_time.StringToDateTime(node["end"].ToString(), DateTime.MinValue);
		}

		theme.themeDictionary = new Dictionary<string, string>();
		
		// Keys and values arrive as parallel indexed fields. The loop stops at the first index
		// where either one is missing, so theme_keys[0..2] with theme_values[0..1] keeps two
		// pairs. A repeated key keeps its later value.
		for (int i = 0; node.ContainsKeyAndValueNotNull("theme_keys[" + i + "]") && node.ContainsKeyAndValueNotNull("theme_values[" + i + "]"); i++)
		{
			theme.themeDictionary[node["theme_keys[" + i + "]"].ToString()] = node["theme_values[" + i + "]"].ToString();
		}

		return theme;
	}

	protected override NetworkDataStore GenerateEmptyData()
	{
		return new NDThemesStore();
	}

	public List<ThemeData> GetActiveThemes()
	{
		DateTime utcNow = BingoPop.Get().m_time.UtcNow();
		List<ThemeData> retVal = new List<ThemeData>();
		foreach (ThemeData theme in ((NDThemesStore)GetActiveData()).themes.Values)
		{
			// Adding one second makes the end second inclusive: with an end of 12:00:00, a time of
			// 12:00:00.5 still counts as active.
			if (utcNow >= theme.start && utcNow < theme.end.AddSeconds(1))
			{
				retVal.Add(theme);
			}
		}
		return retVal;
	}

	public string GetThemeValueForKey(string themeKey)
	{
		List<ThemeData> activeThemes = GetActiveThemes();
		foreach (ThemeData theme in activeThemes)
		{
			// The first active theme that holds the key wins, so when several themes define it the
			// result follows the store's enumeration order. A null or empty key always yields
			// null.
			if (!String.IsNullOrEmpty(themeKey) && theme.themeDictionary.ContainsKey(themeKey))
			{
				return theme.themeDictionary[themeKey];
			}
		}
		return null;
	}
}
