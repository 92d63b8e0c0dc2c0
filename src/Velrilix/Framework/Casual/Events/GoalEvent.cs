/*
 * Wraps one goal event's reference data with its schedule and the user segments that gate it, and
 * exposes it as a timed IEvent resource. The controller creates it, checks IsResourceActive, then
 * calls BindGoalSets with its goal-set lookup. Every progress query after that reads only the
 * first bound goal set. Before binding, or when nothing resolves, those queries return null, zero
 * or an empty list.
 */
using System;
using System.Collections.Generic;

using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.UserProfilers;

namespace Velrilix.Framework.Casual.Events
{
	public class GoalEvent :
		IEvent
	{
		public static string resourceType = "Goal";
		private RDGoalEvent m_goalEventData;
		private BaseUserProfiler m_userProfiler;
		private List<RDUserSegment> m_userSegments;
		
		/// <summary>
		/// Filled only by BindGoalSets, in the order the connected references are listed; nothing
		/// here removes entries.
		/// </summary>
		private List<GoalSet> m_boundGoalSets = new List<GoalSet>();

		private EventSchedule m_schedule;
		
		private DateTime m_startTime
		{
			get
			{
				return m_schedule.StartTime();
			}
		}
		
		private DateTime m_endTime
		{
			get
			{
				return m_schedule.EndTime();
			}
		}
		
		private string m_iconReference
		{
			get
			{
				return m_goalEventData.hudIconReference;
			}
		}
		
		private string m_visualReference
		{
			get
			{
				return m_goalEventData.goalEventViewVisualPrefab;
			}	
		}
		
		private string m_displayName
		{
			get
			{
				return m_goalEventData.displayName;
			}
		}
		
		public string m_reference
		{
			get
			{
				return m_goalEventData.reference;
			}
		}

		public List<string> m_connectedGoalSetRefs
		{
			get { return m_goalEventData.connectedGoalSets; }
		}
		
		public GoalEvent(RDGoalEvent goalEventData, BaseUserProfiler userProfiler, List<RDUserSegment> userSegments, EventSchedule schedule)
		{
			m_goalEventData = goalEventData;
			m_userProfiler = userProfiler;
			m_userSegments = userSegments;
			m_schedule = schedule;
		}

		/// <summary>
		/// Adds each connected reference that is non-empty and maps to a non-null set in the
		/// lookup; unresolved references are skipped without a log. Index 0 is therefore the first
		/// reference that resolves, which need not be the first one listed. Returns without change
		/// if either the reference list or the lookup is null.
		/// </summary>
		public void BindGoalSets(Dictionary<string, GoalSet> goalSetLookup)
		{
			if (m_goalEventData.connectedGoalSets == null || goalSetLookup == null)
				return;

			for (int i = 0; i < m_goalEventData.connectedGoalSets.Count; ++i)
			{
				var goalSetReference = m_goalEventData.connectedGoalSets[i];

				if (!String.IsNullOrEmpty(goalSetReference) && 
					goalSetLookup.ContainsKey(goalSetReference))
				{
					var goalSet = goalSetLookup[goalSetReference];
					if (goalSet != null)
						m_boundGoalSets.Add(goalSet);
				}
			}
		}

		public GoalSet GetPrimaryGoalSet()
		{
			// The primary set is whatever sits at index 0 after binding; null before BindGoalSets
			// has run or when no reference resolved.
			if (m_boundGoalSets.Count > 0 && m_boundGoalSets[0] != null)
				return m_boundGoalSets[0];

			return null;
		}

		public Goal GetCurrentGoal()
		{
			var primaryGoalSet = GetPrimaryGoalSet();
			return primaryGoalSet != null ? primaryGoalSet.CurrentGoal : null;
		}

		public int GetTotalGoals()
		{
			var primaryGoalSet = GetPrimaryGoalSet();
			return primaryGoalSet != null ? primaryGoalSet.IterationSize : 0;
		}

		public int GetCompletedGoals()
		{
			var primaryGoalSet = GetPrimaryGoalSet();
			if (primaryGoalSet != null)
				return primaryGoalSet.IsComplete ? GetTotalGoals() : primaryGoalSet.CurrentGoal.PositionInParentSet;

			return 0;
		}

		public float GetTotalProgressPercentage()
		{
			var primaryGoalSet = GetPrimaryGoalSet();
			return primaryGoalSet != null ? primaryGoalSet.GetIterationProgressPercentage() : 0;
		}

		public float GetCurrentGoalProgress()
		{
			var currentGoal = GetCurrentGoal();
			return currentGoal != null ? currentGoal.GetCompletionPercentage() : 0;
		}

		public List<Goal> GetOrderedGoals()
		{
			var primaryGoalSet = GetPrimaryGoalSet();
			return primaryGoalSet != null ? primaryGoalSet.GetCurrentIterationGoals() : new List<Goal>();
		}
		
		public string GetDisplayName()
		{
			return m_displayName;
		}
		
		public string GetVisualPrefabReference()
		{
			return m_visualReference;
		}
		
		public IGoalSetTimer GetGoalSetTimer()
		{
			// Converts both schedule bounds to seconds since the time controller's epoch, so a
			// goal set created for this event shares the event's window.
			return new FixedGoalSetTimer(GetEpochTime(m_startTime), GetEpochTime(m_endTime));
		}
		
		public bool IsResourceActive(DateTime currentTime)
		{
			// Start is inclusive and end exclusive, so at exactly the end time the event is
			// inactive; segments are checked only after both time tests pass.
			return currentTime >= m_startTime && currentTime < m_endTime && PassesUserSegmentsCheck();
		}
		
		public DateTime ResourceStartTime()
		{
			return m_startTime;
		}
		
		public DateTime ResourceEndTime()
		{
			return m_endTime;
		}
		
		public string GetIconReference()
		{
			return m_iconReference;
		}
		
		public int GetDisplayPriority()
		{
			return 1;
		}
		
		public string GetResourceType()
		{
			return resourceType;
		}
		
		/// <summary>
		/// Returns fractional seconds, negative for times before the epoch.
		/// </summary>
		private double GetEpochTime(DateTime time)
		{
			return time.Subtract(Velrilix.Library.VelrilixTime.VelrilixTimeController.Epoch).TotalSeconds;
		}
		
		/// <summary>
		/// Every segment must evaluate true. A null profiler or a null segment list passes, and so
		/// does an empty list.
		/// </summary>
		private bool PassesUserSegmentsCheck()
		{
			if (m_userProfiler == null || m_userSegments == null)
				return true;
			
			for (int i = 0; i < m_userSegments.Count; ++i)
			{
				if (!m_userSegments[i].Evaluates(m_userProfiler))
					return false;
			}
			
			return true;
		}
	}
}
