/*
 * Holds an install source's attribution values (source type, tracker, network, campaign, ad group,
 * creative, click label), all set once by the constructor, and writes each as a snake_case JSON
 * property before the base class's extra entries.
 */
using System;
using Velrilix.Library.Analog.Events.Base;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events {
	[Serializable]
	public class ApplicationTagInstallSourceEventData : Velrilix.Library.Analog.Events.Base.EventData {

		public string sourceType;
		public string trackerName;
		public string network;
		public string campaign;
		public string adGroup;
		public string creative;
		public string clickLabel;

		public ApplicationTagInstallSourceEventData(string sourceType, string trackerName, string network, string campaign, 
			string adGroup, string creative, string clickLabel) {

			this.sourceType = sourceType;
			this.trackerName = trackerName;
			this.network = network;
			this.campaign = campaign;
			this.adGroup = adGroup;
			this.creative = creative;
			this.clickLabel = clickLabel;

		}

        /// <summary>
        /// Every field is written even when null, so the output always has all seven keys, with
        /// JSON null for missing values.
        /// </summary>
        override public void SerializeJson(JsonWriter writer) {

            writer.WritePropertyName("source_type");
            writer.WriteValue(this.sourceType);

            writer.WritePropertyName("tracker_name");
            writer.WriteValue(this.trackerName);

            writer.WritePropertyName("network");
            writer.WriteValue(this.network);

            writer.WritePropertyName("campaign");
            writer.WriteValue(this.campaign);

            // The key is "adgroup" with no underscore, unlike the other multi-word keys here.
            writer.WritePropertyName("adgroup");
            writer.WriteValue(this.adGroup);

            writer.WritePropertyName("creative");
            writer.WriteValue(this.creative);

            writer.WritePropertyName("click_label");
            writer.WriteValue(this.clickLabel);

            base.SerializeJson(writer);
        }
    }
}
