using System.Collections.Generic;
using System;

public class CultureFunnelData
{
	public string culture;
	public string displayName;
	public bool selectable;
	public bool rightToLeft;
	public Dictionary<string, string> tags = new Dictionary<string, string>();
}

public class NDCultureFunnelStore : Velrilix.Library.NetworkData.NetworkDataStore
{
	//culture is a string like "en-US"
	//tags is a dictionary { "default" : "en-US", "dad": "en-GB" }
	public Dictionary<string, CultureFunnelData> cultures = new Dictionary<string, CultureFunnelData>();
}

/// <summary>
/// Loads culture redirects from the server and resolves which culture the player should use.
/// </summary>
public class NDCultureFunnel : BPNetworkData
{	
	private const string DefaultCulture = "en";

	public delegate void DataDelegate();
	private DataDelegate dataDelegate;

	public override string GetDataName()
	{
		return "nd_culture_funnel"; 
	}

	protected override bool ValidateResponse(ref object response)
	{
		// Anything that is not a JSON object is rejected before ProcessJSON casts it.
		Dictionary<string, object> parsed = response as Dictionary<string, object>;
		if (parsed == null)
		{
			return false;
		}
	    return true;
	}

	/// <summary>
	/// For a Json node like this:
	/// ["en-US"]			= {
	/// 	["default"]				= "en-US"
	/// 	["selectable"] 			= True
	/// 	["display_name"] 		= "English (US)"
	/// 	["right_to_left"] 		= False
	/// },
	/// </summary>
	protected override bool ProcessJSON(ref object response, out Velrilix.Library.NetworkData.NetworkDataStore newDataStore)
	{
		var store = (newDataStore = new NDCultureFunnelStore()) as NDCultureFunnelStore;

		foreach (var kvp in (Dictionary<string, object>)response)
		{
			var funnel = ParseCultureFunnelData(kvp.Key, (Dictionary<string, object>)kvp.Value);
			if (funnel != null)
			{
				store.cultures.Add(kvp.Key, funnel);
			}
		}

		if (dataDelegate != null)
        {
            dataDelegate(); 
        }
		return true;
	}

	protected override Velrilix.Library.NetworkData.NetworkDataStore GenerateEmptyData()
	{
		NDCultureFunnelStore store = new NDCultureFunnelStore();
		return store;
	}

	/// <summary>
	/// A globalized culture such as "en-US" has tags like "default" and "right_to_left".
	/// Check the tags to find a new culture for the player.
	/// </summary>
	public string CultureFor(string culture, string tag = "default", int recursion = 0)
	{
		CultureFunnelData funnel;
		var data = (NDCultureFunnelStore)GetActiveData();
		if (data == null || !(data.cultures.TryGetValue(culture, out funnel)))
		{
			return DefaultCulture;
		}

		string currentTag;
		if (!funnel.tags.TryGetValue(tag, out currentTag) && !funnel.tags.TryGetValue("default", out currentTag))
		{
			return DefaultCulture;
		}

		var redirectsTo = currentTag;
		// Stops after 50 hops, so a redirect cycle returns the culture it reached instead of
		// recursing forever.
		if (culture == redirectsTo || recursion > 50)
		{
			return culture;
		}
		return CultureFor(redirectsTo, tag, recursion + 1);
	}

	/// <summary>
	/// We provide a selectable culture from the CultureFunnelData that can direct to any culture
	/// that has a "selectable" flag in the data blob.
	/// </summary>
	/// <returns>Dictionary of languages that we want the player to be able to select.</returns>
	public Dictionary<string, string> SelectableCultures()
	{
		var langs = new Dictionary<string, string>();
		// The key is the culture code and the value is its display name.
		foreach (var kvp in ((NDCultureFunnelStore)GetActiveData()).cultures)
		{
			if (kvp.Value.selectable)
			{
				langs.Add(kvp.Key, kvp.Value.displayName);
			}
		}
		return langs;
	}

	/// <summary>
	///  We want to include the tags and the given keys, so
	/// we default our internal fields and then overwrite any
	/// values that we have.
	/// </summary>
	private CultureFunnelData ParseCultureFunnelData(string name, Dictionary<string, object> node)
	{
		// Fields the server omits keep their defaults: the display name is the culture code, not
		// selectable, left to right.
		var defaultData = DefaultCultureFunnelData(name);

		foreach (var kvp in node)
		{
			if (kvp.Key == "display_name")
			{
				defaultData.displayName = kvp.Value.ToString();
			}
			else if (kvp.Key == "selectable")
			{
				defaultData.selectable = Convert.ToBoolean(kvp.Value);
			}
			else if (kvp.Key == "right_to_left")
			{
				defaultData.rightToLeft = Convert.ToBoolean(kvp.Value);
			}
			else // everything else is a tag
			{
				// Any key other than the three fields becomes a tag, including "default".
				defaultData.tags[kvp.Key] = kvp.Value.ToString();
			}
		}
		return defaultData;
	}

	/// <summary>
	/// Returns null when no data is loaded or the culture is unknown.
	/// </summary>
	public CultureFunnelData CultureFunnelData(string culture)
	{
	    CultureFunnelData data = null;
		var store = GetActiveData() as NDCultureFunnelStore;
	    if (store != null)
	    {
	        store.cultures.TryGetValue(culture, out data);
	    }
	    return data;
	}

	private CultureFunnelData DefaultCultureFunnelData(string culture)
	{
		return new CultureFunnelData() {
			culture = culture,
			displayName = culture, 
			selectable = false, 
			rightToLeft = false, 
		};
	}
}
