/*
 * Describes a goal event in reference data: its schedule, its display name and HUD icon reference,
 * the prefab path for its view, the goal sets it controls and the user segments that gate access
 * to it.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Goals {
    /// <summary>
    /// Represents a GoalEvent loaded from reference data.
    /// </summary>
	[Group("Events")]
	public class RDGoalEvent : BaseEntityDocument {

        /// <summary>
        /// Both timestamps are marked deprecated in favour of eventSchedule, which is required and,
        /// by its description, overrides the start and end times of the linked goal set.
        /// </summary>
        [Deprecated("Use eventSchedule")]
		public DateTime startTimestamp;
        [Deprecated("Use eventSchedule")]
		public DateTime endTimestamp;

		[EntityReference("Schedules")]
		[Description("This overrides the start/end time of the linked goalset")]
		[Required(true)]
		public string eventSchedule;

        [Description("A reference used for retrieving an icon used to advertise this event.")]
        [EntityReference("HudIcons")]
		public string hudIconReference;
        
        [Description("display name for use in the goal event visualizer.")]
		public string displayName;

        [Description("Path used to load the Visual Prefab for this Goal Event")]
		public string goalEventViewVisualPrefab;

        [Description("A list of GoalSets that this GoalEvent controls.")]
        [EntityReference("GoalSets")]
		public List<string> connectedGoalSets = new List<string>();

        [Description("A list of userSegments for gating access to this event.")]
        [EntityReference("UserSegments")]
		public List<string> userSegmentPreconditions = new List<string>();
    }
}
