/*
 * Envelope pairing an event's type and name with its payload; the key methods delegate to that
 * payload, and ToString serializes the whole envelope, nesting the private payload through its
 * converter.
 */
using System;
using Newtonsoft.Json;

namespace Velrilix.Library.Analog.Events.Base {
    [Serializable]
	public class EventInfo {
        public string type;
        public string name;
		[JsonProperty]
        private EventData data;

		public EventInfo(EventData data) {
			this.data = data;
		}

        public bool ContainsKey(string key) {
            return data.ContainsKey(key);
        }

        public object GetKey(string key) {
            return data.Get(key);
        }

        public void SetData(string key, object value) {

            // Null keys are dropped silently, since a Dictionary cannot hold a null key.
            if (key == null) {
                return;
            }

            data.Add(key, value);
        }

        override public string ToString() {
            return JsonConvert.SerializeObject(this);
        }

	}
}
