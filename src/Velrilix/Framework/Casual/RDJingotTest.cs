/*
 * Reference data for a Jingot test: a list of named, weighted groups, where any may be flagged
 * default, plus filters that each name an ABFilterFunctions member and a curry string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Library.Jingot;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[System.Serializable]
	public class ABGroupConfig
	{
		public string name;
		/// <summary>
		/// "default" is a C# keyword, so the field uses another name and JsonProperty maps it back
		/// to the JSON key.
		/// </summary>
		[JsonProperty(PropertyName = "default")]
		public bool is_default;
		public int weight;
	}

	[System.Serializable]
	[JsonConverter(typeof(Velrilix.Framework.Casual.Converter.ABFilterConfigConverter))]
	public class ABFilterConfig
	{
		public ABFilterFunctions function;
		public string curry;
	}

	public class RDJingotTest : BaseEntityDocument
	{
		public List<ABGroupConfig> abGroups;
		public List<ABFilterConfig> abFilters;

		public RDJingotTest(string _refName)
		{
			reference = _refName;
		}
	}
}
