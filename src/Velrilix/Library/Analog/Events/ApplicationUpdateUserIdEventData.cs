/*
 * Carries data for a user id change: a new-user flag set at construction, plus an optional
 * language and previous id that callers assign afterwards through the public fields.
 */
using System;
using Velrilix.Library.Analog.Events.Base;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events {
    [Serializable]
    public class ApplicationUpdateUserIdEventData : Base.EventData {

        public bool newUser;
        public string language;
        public string oldUserId;

        public ApplicationUpdateUserIdEventData(bool newUser) {
            this.newUser = newUser;
        }

        override public void SerializeJson(JsonWriter writer) {

            writer.WritePropertyName("new_user");
            writer.WriteValue(newUser);

            // Unlike oldUserId, language is always written and shows up as JSON null when unset.
            writer.WritePropertyName("language");
            writer.WriteValue(language);

            if (oldUserId != null) {
                writer.WritePropertyName("old_user_id");
                writer.WriteValue(oldUserId);
            }

            base.SerializeJson(writer);
        }
    }
}
