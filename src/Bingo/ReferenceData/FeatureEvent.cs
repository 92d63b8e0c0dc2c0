/*
 * Adapts a feature event record and its optional schedule to IEvent timing queries. The Resource*
 * methods feed the game clock's current UTC time into the same start, end and active checks. With
 * no schedule, the start and end times both equal the supplied time, and the event is never
 * active.
 */
using System;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class FeatureEvent : IEvent
	{
		protected RDFeatureEvent eventData;

		protected EventSchedule m_schedule;

		public FeatureType featureType => eventData.type;

		public FeatureEvent(RDFeatureEvent featureEvent, EventSchedule schedule)
		{
			eventData = featureEvent;
			m_schedule = schedule;
		}

		public bool IsResourceActive(DateTime currentTime)
		{
			return IsActiveByTime(currentTime);
		}

		public DateTime ResourceStartTime()
		{
			return GetStartTime(CasualGame.Get().m_time.UtcNow());
		}

		public DateTime ResourceEndTime()
		{
			return GetEndTime(CasualGame.Get().m_time.UtcNow());
		}

		public string GetIconReference()
		{
			return eventData.hudIconReference;
		}

		public int GetDisplayPriority()
		{
			return 0;
		}

		public int GetFeatureDisplayOrder()
		{
			return eventData.featureDisplayOrder;
		}

		public string GetResourceType()
		{
			return FeatureEvents.resourceType;
		}

		public DateTime GetStartTime(DateTime now)
		{
			if (m_schedule != null)
			{
				return m_schedule.StartTime();
			}
			return now;
		}

		public DateTime GetEndTime(DateTime now)
		{
			if (m_schedule != null)
			{
				return m_schedule.EndTime();
			}
			return now;
		}

		/// <summary>
		/// The end bound is widened by one second: with an end of 12:00:00, a time of 12:00:00.5 is
		/// still active, but 12:00:01 is not.
		/// </summary>
		public bool IsActiveByTime(DateTime now)
		{
			if (m_schedule != null && now >= m_schedule.StartTime() && now < m_schedule.EndTime().AddSeconds(1.0))
			{
				return true;
			}
			return false;
		}
	}
}
