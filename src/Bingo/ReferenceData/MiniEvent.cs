/*
 * Adapts a mini event's reference data and schedule to IEvent. Identity, alert link, HUD icon and
 * display priority come from RDMiniEvent, while activity and start and end times are asked of the
 * EventSchedule, which the constructor takes and keeps.
 */
using System;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;

namespace Bingo.ReferenceData
{
	/// <summary>
	/// Runtime view of a mini event: data from RDMiniEvent, timing from its EventSchedule.
	/// </summary>
	public class MiniEvent : IEvent
	{
		private RDMiniEvent m_eventData;
		private EventSchedule m_schedule;

		public MiniEvent(RDMiniEvent eventData, EventSchedule schedule)
		{
			m_eventData = eventData;
			m_schedule = schedule;
		}

		public string reference { get { return m_eventData.reference; } }

		public string AlertURL { get { return m_eventData.alertURL; } }

		public RDMiniEvent Data { get { return m_eventData; } }

		public bool IsResourceActive(DateTime currentTime)
		{
			return m_schedule.IsActive(currentTime);
		}

		public DateTime ResourceStartTime()
		{
			return m_schedule.StartTime();
		}

		public DateTime ResourceEndTime()
		{
			return m_schedule.EndTime();
		}

		public string GetIconReference()
		{
			return m_eventData.hudIconReference;
		}

		public int GetDisplayPriority()
		{
			return m_eventData.displayPriority;
		}

		public string GetResourceType()
		{
			// Every mini event reports the resource type of MiniEvents.
			return MiniEvents.resourceType;
		}
	}
}
