/*
 * Builds an "ab_test"/"assignment" event from one or many assignments; both constructors funnel
 * into construct, which wraps the list in ABAssignmentEventData and tags the resulting EventInfo.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events.Base;
using JsonWriter = Newtonsoft.Json.JsonWriter;

namespace Velrilix.Library.Analog.Events {
	[Serializable]
	public class ABAssignment : BaseEvent {

		private const string TYPE = "ab_test";
		private const string NAME = "assignment";

		public ABAssignment(List<Assignment> assignments) {

			construct(assignments);
		}

		/// <summary>
		/// Wraps the single assignment in a one-element list so both constructors share the same
		/// path.
		/// </summary>
		public ABAssignment(Assignment assignment) {

			List<Assignment> assignments = new List<Assignment>();
			assignments.Add(assignment);

			construct(assignments);
		}

		private void construct(List<Assignment> assignments) {

			event_info = new EventInfo(new ABAssignmentEventData(assignments));
			event_info.type = TYPE;
			event_info.name = NAME;

		}
		public override bool ValidateChild() {
			return true;
		}

	}
}
