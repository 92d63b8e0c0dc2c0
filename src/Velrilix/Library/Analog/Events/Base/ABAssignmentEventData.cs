/*
 * Writes the assignments as one JSON array property, then lets the base class write its own fields
 * into the same object.
 */
using System;
using System.Collections.Generic;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events.Base
{
	/// <summary>
	/// The assignments as a list of {experiment_name, experiment_group}.
	/// </summary>
	[Serializable]
	public class ABAssignmentEventData : EventData
	{
		public List<Assignment> assignments;

		public ABAssignmentEventData(List<Assignment> assignments)
		{
			this.assignments = assignments;
		}

		public override void SerializeJson(JsonWriter writer)
		{
			writer.WritePropertyName("assignments");
			writer.WriteStartArray();
			// An empty list writes "assignments": [].
			foreach (Assignment assignment in assignments)
			{
				writer.WriteStartObject();
				writer.WritePropertyName("experiment_name");
				writer.WriteValue(assignment.experimentName);
				writer.WritePropertyName("experiment_group");
				writer.WriteValue(assignment.experimentGroup);
				writer.WriteEndObject();
			}
			writer.WriteEndArray();

			// Called after the array, so the base fields follow "assignments" within the object.
			base.SerializeJson(writer);
		}
	}
}
