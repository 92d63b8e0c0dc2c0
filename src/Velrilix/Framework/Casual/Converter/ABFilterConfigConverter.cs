/*
 * Serializes ABFilterConfig with Json.NET as a two-property object: the enum field goes out under
 * "function" as its member name, and "curry" is written as a plain string. Reading loads the whole
 * object into a JObject first. It then matches the stored name against ABFilterFunctions by index,
 * using the parallel arrays from Enum.GetNames and Enum.GetValues.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Velrilix.Library.Jingot;
using UnityEngine;

namespace Velrilix.Framework.Casual.Converter
{
	/// <summary>
	/// Converts an ABFilterConfig to and from json, writing its filter function by name
	/// </summary>
	public class ABFilterConfigConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(ABFilterConfig);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject jObject = JObject.Load(reader);
			ABFilterConfig filterConfig = new ABFilterConfig();
			filterConfig.curry = (string)jObject["curry"];
			string functionString = (string)jObject["function"];
			// GetNames and GetValues list members in the same order, so index i in both arrays is
			// the same member. If "function" is missing or matches no name, function keeps
			// whatever value the ABFilterConfig constructor left.
			string[] functionNames = Enum.GetNames(typeof(ABFilterFunctions));
			var functions = Enum.GetValues(typeof(ABFilterFunctions));
			for (int i = 0; i < functionNames.Length; i++)
			{
				if (functionNames[i] == functionString)
				{
					filterConfig.function = (ABFilterFunctions)functions.GetValue(i);
					break;
				}
			}

			return filterConfig;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			ABFilterConfig filterConfig = value as ABFilterConfig;
			if (value == null)
			{
				UnityEngine.Debug.LogError("Invalid filter config");
				writer.WriteStartObject();
				writer.WriteEndObject();
				return;
			}
			writer.WriteStartObject();
			writer.WritePropertyName("function");
			string[] functionNames = Enum.GetNames(typeof(ABFilterFunctions));
			var functions = Enum.GetValues(typeof(ABFilterFunctions));
			// Finds the index of the stored value and writes the name at that same index.
			for (int i = 0; i < functions.Length; i++)
			{
				if ((ABFilterFunctions)functions.GetValue(i) == filterConfig.function)
				{
					writer.WriteValue(functionNames[i]);
					break;
				}
			}
			writer.WritePropertyName("curry");
			writer.WriteValue(filterConfig.curry);
			writer.WriteEndObject();
		}
	}
}
