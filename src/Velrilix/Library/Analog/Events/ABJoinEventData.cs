/*
 * Holds an experiment name and group and writes them as "experiment_name" and "experiment_group"
 * properties, followed by any extra entries the base class keeps.
 */
using System;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events {
    [Serializable]
    public class ABJoinEventData : Base.EventData {

        public string experimentName;
        public string experimentGroup;

        public ABJoinEventData(string experimentName, string experimentGroup) {
            this.experimentName = experimentName;
            this.experimentGroup = experimentGroup;
        }

        override public void SerializeJson(JsonWriter writer) {

            writer.WritePropertyName("experiment_name");
            writer.WriteValue(this.experimentName);

            writer.WritePropertyName("experiment_group");
            writer.WriteValue(this.experimentGroup);

            // Called last so the base class's extra entries follow the fixed fields in the same
            // object.
            base.SerializeJson(writer);
        }
    }
}
