using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Velrilix.Core
{
	/// <summary>
	/// JSON for the game: typed parsing, legacy parsing into plain dictionaries and lists, and
	/// writing.
	/// </summary>
	public static class JSONHelper
	{
		// Strings that look like dates stay strings, as the game's parsers expect.
		private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		public static T Parse<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, s_settings);
		}

		/// <summary>
		/// Parses into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double,
		/// bool or null, as the legacy code reads it.
		/// </summary>
		public static object ParseLegacy(this string json)
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return ToPlain(JToken.ReadFrom(reader));
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JProperty property in ((JObject)token).Properties())
				{
					dictionary[property.Name] = ToPlain(property.Value);
				}
				return dictionary;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach (JToken item in token)
				{
					list.Add(ToPlain(item));
				}
				return list;
			default:
				return ((JValue)token).Value;
			}
		}

		public static string ToJson(object value, Formatting formatting = Formatting.None)
		{
			return JsonConvert.SerializeObject(value, formatting);
		}
	}
}
