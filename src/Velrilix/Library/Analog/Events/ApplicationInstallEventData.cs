/*
 * Carries install event data whose only field, language, is written as a "language" property only
 * when non-null, followed by any extra entries the base class holds.
 */
using System;
using Velrilix.Library.Analog.Events.Base;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events {
    [Serializable]
    public class ApplicationInstallEventData : Base.EventData {

        public string language;

        public ApplicationInstallEventData() {

        }

        override public void SerializeJson(JsonWriter writer) {

            if (language != null) {
                writer.WritePropertyName("language");
                writer.WriteValue(language);
            }

            base.SerializeJson(writer);
        }
    }
}
