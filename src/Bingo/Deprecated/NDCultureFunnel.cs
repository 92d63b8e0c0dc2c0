/*
 * Parses a dictionary of culture entries from the server into CultureFunnelData records and
 * resolves which culture to use by following tag links between them. Each entry's display_name,
 * selectable and right_to_left keys fill fixed fields, and every other key becomes a tag naming
 * another culture. CultureFor follows those links from a starting culture until a culture points
 * to itself, and falls back to "en" when a culture or tag is missing.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using UnityEngine;

namespace Bingo.Deprecated
{
	public class CultureFunnelData
	{
		public string culture;
		public string displayName;
		public bool selectable;
		public bool rightToLeft;
		/// <summary>
		/// Maps a tag name to a target culture, such as "default" to "es"; filled from every
		/// unrecognised key in the culture's node.
		/// </summary>
		public Dictionary<string, string> tags = new Dictionary<string, string>();
	}

	[Obsolete]
	public class NDCultureFunnelStore : NetworkDataStore
	{
		public Dictionary<string, CultureFunnelData> cultures = new Dictionary<string, CultureFunnelData>();
	}

	[Obsolete]
	public class NDCultureFunnel : BPNetworkData
	{
		private const string DefaultCulture = "en";
		private DataDelegate dataDelegate;

		public override string GetDataName()
		{
			return "nd_culture_funnel";
		}

		protected override bool ValidateResponse(ref object response)
		{
			if (!(response is Dictionary<string, object>))
			{
				return false;
			}
			return true;
		}

		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			NDCultureFunnelStore nDCultureFunnelStore = new NDCultureFunnelStore();
			newDataStore = nDCultureFunnelStore;
			// Each top-level key is a culture name, and its value must be that culture's
			// dictionary of settings.
			foreach (KeyValuePair<string, object> item in (Dictionary<string, object>)response)
			{
				CultureFunnelData cultureFunnelData = ParseCultureFunnelData(item.Key, (Dictionary<string, object>)item.Value);
				if (cultureFunnelData != null)
				{
					nDCultureFunnelStore.cultures.Add(item.Key, cultureFunnelData);
				}
			}
			if (dataDelegate != null)
			{
				dataDelegate();
			}
			return true;
		}

		protected override NetworkDataStore GenerateEmptyData()
		{
			NDCultureFunnelStore result = new NDCultureFunnelStore();
			return result;
		}

		/// <summary>
		/// If "pt-BR" tags default to "pt" and "pt" tags default to itself, CultureFor("pt-BR")
		/// recurses once and returns "pt"; the requested tag is tried before "default", and after
		/// 50 steps the current culture is returned, which ends loops such as a to b to a.
		/// </summary>
		public string CultureFor(string culture, string tag = "default", int recursion = 0)
		{
			CultureFunnelData cultureData;
			NDCultureFunnelStore nDCultureFunnelStore = (NDCultureFunnelStore)GetActiveData();
			if (nDCultureFunnelStore == null || !nDCultureFunnelStore.cultures.TryGetValue(culture, out cultureData))
			{
				return "en";
			}
			if (!cultureData.tags.TryGetValue(tag, out string nextCulture) && !cultureData.tags.TryGetValue("default", out nextCulture))
			{
				return "en";
			}
			if (culture == nextCulture || recursion > 50)
			{
				return culture;
			}
			return CultureFor(nextCulture, tag, recursion + 1);
		}

		public Dictionary<string, string> SelectableCultures()
		{
			Dictionary<string, string> displayNames = new Dictionary<string, string>();
			foreach (KeyValuePair<string, CultureFunnelData> culture in ((NDCultureFunnelStore)GetActiveData()).cultures)
			{
				if (culture.Value.selectable)
				{
					displayNames.Add(culture.Key, culture.Value.displayName);
				}
			}
			return displayNames;
		}

		private CultureFunnelData ParseCultureFunnelData(string name, Dictionary<string, object> node)
		{
			// The display name starts as the culture key and both flags start false until the node
			// sets them; Convert.ToBoolean accepts booleans and "true" or "false" strings.
			CultureFunnelData cultureFunnelData = DefaultCultureFunnelData(name);
			foreach (KeyValuePair<string, object> item in node)
			{
				if (item.Key == "display_name")
				{
					cultureFunnelData.displayName = item.Value.ToString();
				}
				else if (item.Key == "selectable")
				{
					cultureFunnelData.selectable = Convert.ToBoolean(item.Value);
				}
				else if (item.Key == "right_to_left")
				{
					cultureFunnelData.rightToLeft = Convert.ToBoolean(item.Value);
				}
				else
				{
					cultureFunnelData.tags[item.Key] = item.Value.ToString();
				}
			}
			return cultureFunnelData;
		}

		public CultureFunnelData CultureFunnelData(string culture)
		{
			CultureFunnelData value = null;
			// A missing or differently typed store gives null, the same as an unknown culture.
			if (GetActiveData() is NDCultureFunnelStore nDCultureFunnelStore)
			{
				nDCultureFunnelStore.cultures.TryGetValue(culture, out value);
			}
			return value;
		}

		private CultureFunnelData DefaultCultureFunnelData(string culture)
		{
			return new CultureFunnelData
			{
				culture = culture,
				displayName = culture,
				selectable = false,
				rightToLeft = false
			};
		}

		public delegate void DataDelegate();
	}
}
