/*
 * Describes a goal set in reference data, together with its cycle schedule. A set orders its child
 * goals, limits when they can be active between two timestamps, chooses one-time or cycling
 * scheduling, and can loop a set number of times, with scale sets adjusting rewards and
 * requirements on each iteration. The cycle schedule gives the day, and the UTC hour and minute,
 * at which a cycling set restarts.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Goals {
    /// <summary>
    /// Represents a GoalSet loaded from reference data.
    /// </summary>
	[Group("Goals")]
	public class RDGoalSet : BaseEntityDocument {

        [Description("A mandatory reference to a GoalSetItem unique to this GoalSet, to be used for local data storage.")]
		[EntityReference("GoalSetItems")]
		public string goalSetItem;

        [Description("The earliest possible time that the goals in this set may be active.")]
		public DateTime startTimestamp;

        [Description("The latest possible time that the goals in this set may be active.")]
		public DateTime endTimestamp;

        [Description("Determines the core scheduling behaviour of the set and its goals, most importantly, whether it cycles or is a one time use.")]
		public GoalSetScheduleType scheduleType;

        /// <summary>
        /// Scale set entries are indexed from 0, where 0 is the run before the first loop, so with
        /// 2 looping iterations, entries 0 to 2 cover every run.
        /// </summary>
        [Description("The number of looping iterations for this set, where 0 indicates no looping present.")]
		public int loopingIterations;
		
		[EntityReference("ScaleSets")]
		[Description("A scaleset used to define reward scaling across looping iterations, where 0 is the first entry (i.e before the first loop)")]
		public string rewardsScaleSet;
        
		[EntityReference("ScaleSets")]
		[Description("A scaleset used to define requirement scaling across looping iterations, where 0 is first entry (i.e before the first loop)")]
		public string requirementsScaleSet;

        [Description("This flag determines whether inactive (in this case, meaning goals after the current active goal in the goal list) will have their progress incremented.")]
		public bool trackInactiveGoals;

        [Description("This flag allows GoalSets to be explicitly hidden from the main in-game view, but remain active and tracking progress.")]
		public bool hidden;

        [Description("The level required for this goal to be active")]
		public int unlockLevel;

        [Description("Defines the cycling behaviour for this goal, if scheduleType is set to Cycling.\n\nIf scheduleType is any other value, cycleSchedule and its fields will be ignored.")]
		public RDGoalSetCycleSchedule cycleSchedule = new RDGoalSetCycleSchedule();

        [Description("An ordered list of all the child Goals associated with this set.")]
		[EntityReference("Goals")]
		public List<string> goals = new List<string>();
        
		[EntityReference("UserSegments")]
		[Description("A list of userSegments representing preconditions that the user must meet in order to achieve progress for any goals in the set.")]
		public List<string> userSegmentPreconditions = new List<string>();
	}

	public class RDGoalSetCycleSchedule {
		/// <summary>
		/// Only DEFAULT_START_HOUR is used by the constructor; the day and minute are set there
		/// from literal values equal to these defaults.
		/// </summary>
		private const GoalSetCycleStartDay DEFAULT_START_DAY = GoalSetCycleStartDay.Sunday;
		private const int DEFAULT_START_HOUR = 11;
		private const int DEFAULT_START_MINUTE = 0;
		/// <summary>
		/// 168 hours is seven days of 24 hours each.
		/// </summary>
		private const float DAILY_CYCLE_DURATION_IN_HOURS = 24f;
		private const float WEEKLY_CYCLE_DURATION_IN_HOURS = 168f;

        [Description("If Any, the set will cycle Daily. If any other value, will cycle Weekly on the specified day.")]
		public GoalSetCycleStartDay startDay;
        [Description("In UTC time, the hour of the day when cycling occurs.")]
		public int startHour;
        [Description("In UTC time, the minute of the day when cycling occurs.")]
		public int startMinute;

        #region Constructors
        /// <summary>
        /// Json.NET builds schedules through this constructor, so any field missing from the data
        /// keeps Sunday at 11:00 UTC.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public RDGoalSetCycleSchedule() 
        {
            startDay = GoalSetCycleStartDay.Sunday;
            startHour = DEFAULT_START_HOUR;
            startMinute = 0;
        }
        #endregion
	}
}
