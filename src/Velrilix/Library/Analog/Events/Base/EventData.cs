/*
 * Base for event payloads: keeps an optional string-to-object map of extra entries and serializes
 * through EventDataSerializer, which opens a JSON object, lets the concrete SerializeJson write
 * its fields, then closes it. Subclasses write their own properties first and call the base last.
 */
using System;
using System.Collections.Generic;
using JsonWriter = Newtonsoft.Json.JsonWriter;
using Newtonsoft.Json;
using JsonConverter = Newtonsoft.Json.JsonConverter;

namespace Velrilix.Library.Analog.Events.Base {
	[Serializable]
	[JsonConverter(typeof(EventDataSerializer))]
	public class EventData {

		/// <summary>
		/// Created lazily by Add; null means nothing was ever added.
		/// </summary>
		private Dictionary<string, object> opaqueData;

		public EventData() {

		}

		virtual public void SerializeJson(JsonWriter writer) {

			if(opaqueData == null) {
				return;
			}

			foreach (KeyValuePair<string, object> kvp in this.opaqueData) {
				writer.WritePropertyName(kvp.Key);
				writer.WriteValue(kvp.Value);
			}
		}

        public bool ContainsKey(string key) {

            if (opaqueData == null) { return false; }

            return opaqueData.ContainsKey(key);
        }

        /// <summary>
        /// Returns null both for a missing key and for a key stored with null; ContainsKey tells
        /// them apart.
        /// </summary>
        public object Get(string key) {

            if ((opaqueData == null) || (!opaqueData.ContainsKey(key))) { return null; }

            return opaqueData[key];
        }

        public void Add(string key, object value) {

            if (opaqueData == null) {
                opaqueData = new Dictionary<string, object>();
            }

            // Indexer assignment replaces an existing value, so adding a key twice keeps the last
            // value.
            opaqueData[key] = value;
        }

	}

	public class EventDataSerializer : JsonConverter {
        public EventDataSerializer() { }

		override public void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
			EventData data = value as EventData;

			writer.WriteStartObject();
			data.SerializeJson(writer);
			writer.WriteEndObject();
		}

		override public object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
			throw new NotSupportedException();
		}

		override public bool CanConvert(Type objectType) {
			return objectType == typeof(EventData);
		}
	}
}	
