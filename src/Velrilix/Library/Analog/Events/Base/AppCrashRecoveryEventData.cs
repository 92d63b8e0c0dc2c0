using System;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events.Base
{
	/// <summary>
	/// When the crash the game recovered from happened (UTC, ISO 8601) and the scene it was in.
	/// </summary>
	[Serializable]
	public class AppCrashRecoveryEventData : EventData
	{
		public DateTime crashDateTime;
		public string lastSceneView;

		public AppCrashRecoveryEventData(DateTime crashDateTime, string lastSceneView)
		{
			this.crashDateTime = crashDateTime;
			this.lastSceneView = lastSceneView;
		}

		public override void SerializeJson(JsonWriter writer)
		{
			writer.WritePropertyName("crash_time");
			writer.WriteValue(crashDateTime.ToUniversalTime().ToString("o"));

			writer.WritePropertyName("last_scene_view");
			writer.WriteValue(lastSceneView);

			base.SerializeJson(writer);
		}
	}
}
