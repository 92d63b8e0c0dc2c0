/*
 * Describes a crash signal: AppCrashSignal wraps an AppCrashSignalEventData holding the crash time
 * and stack trace in an EventInfo tagged "app_crash"/"signal". When serialized, the data writes
 * its two fields and then any extra entries from the base class.
 */
using System;
using Velrilix.Library.Analog.Events.Base;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events {
    [Serializable]
    public class AppCrashSignal : BaseEvent {

        private const string TYPE = "app_crash";
        private const string NAME = "signal";

        public AppCrashSignal(DateTime crashDateTime, string stackTrace) {

            event_info = new EventInfo(new AppCrashSignalEventData(crashDateTime, stackTrace));
            event_info.type = TYPE;
            event_info.name = NAME;
        }

        public override bool ValidateChild() {
            return true;
        }
    }

    [Serializable]
    public class AppCrashSignalEventData : Base.EventData {

        public DateTime crashDateTime;
        public string stackTrace;

        public AppCrashSignalEventData(DateTime crashDateTime, string stackTrace) {
            this.crashDateTime = crashDateTime;
            this.stackTrace = stackTrace;
        }

        override public void SerializeJson(JsonWriter writer) {

            writer.WritePropertyName("crash_datatime");
            // The DateTime goes through the Newtonsoft writer, so its text form follows that
            // writer's date settings.
            writer.WriteValue(this.crashDateTime);

            writer.WritePropertyName("stack_trace");
            // A null stack trace is written as JSON null rather than left out.
            writer.WriteValue(this.stackTrace);
            
            base.SerializeJson(writer);
        }
    }
}
