using System;
using System.Collections.Generic;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The time slots of one schedule document, read against the game's clock. The slot that
	/// matters is the one active now, else the next one to come, else the last one past. Slots
	/// inserted at run time (InsertTemporaryTimeSlot) count as well until the game restarts.
	/// </summary>
	public class EventSchedule
	{
		private readonly RDEventSchedule m_data;
		private readonly VelrilixTimeController m_time;
		private readonly List<RDEventSchedule.TimeSlot> m_temporarySlots = new List<RDEventSchedule.TimeSlot>();

		public EventSchedule(RDEventSchedule data, VelrilixTimeController time)
		{
			m_data = data;
			m_time = time;
		}

		private DateTime Now()
		{
			return m_time != null ? m_time.UtcNow() : DateTime.UtcNow;
		}

		private List<RDEventSchedule.TimeSlot> Slots()
		{
			List<RDEventSchedule.TimeSlot> slots = new List<RDEventSchedule.TimeSlot>(m_data.timeSlots);
			slots.AddRange(m_temporarySlots);
			return slots;
		}

		private RDEventSchedule.TimeSlot ActiveSlot(DateTime now)
		{
			foreach (RDEventSchedule.TimeSlot slot in Slots())
			{
				if (slot.IsActive(now))
				{
					return slot;
				}
			}
			return null;
		}

		/// <summary>
		/// The active slot, else the next to start, else the one that ended last; null without slots.
		/// </summary>
		private RDEventSchedule.TimeSlot RelevantSlot(DateTime now)
		{
			RDEventSchedule.TimeSlot active = ActiveSlot(now);
			if (active != null)
			{
				return active;
			}
			RDEventSchedule.TimeSlot next = null;
			RDEventSchedule.TimeSlot last = null;
			foreach (RDEventSchedule.TimeSlot slot in Slots())
			{
				if (!slot.IsValid())
				{
					continue;
				}
				if (slot.startTimestamp > now && (next == null || slot.startTimestamp < next.startTimestamp))
				{
					next = slot;
				}
				if (slot.endTimestamp < now && (last == null || slot.endTimestamp > last.endTimestamp))
				{
					last = slot;
				}
			}
			return next ?? last;
		}

		/// <summary>
		/// At least one slot, and every slot ends after it starts.
		/// </summary>
		public bool IsValid()
		{
			if (m_data == null || m_data.timeSlots == null || m_data.timeSlots.Count == 0)
			{
				return false;
			}
			foreach (RDEventSchedule.TimeSlot slot in m_data.timeSlots)
			{
				if (!slot.IsValid())
				{
					return false;
				}
			}
			return true;
		}

		public bool IsActive()
		{
			return IsActive(Now());
		}

		public bool IsActive(DateTime currentTime)
		{
			return ActiveSlot(currentTime) != null;
		}

		public bool IsScheduled(DateTime currentTime)
		{
			return IsActive(currentTime);
		}

		public DateTime StartTime()
		{
			RDEventSchedule.TimeSlot slot = RelevantSlot(Now());
			return slot != null ? slot.startTimestamp : DateTime.MinValue;
		}

		public DateTime EndTime()
		{
			RDEventSchedule.TimeSlot slot = RelevantSlot(Now());
			return slot != null ? slot.endTimestamp : DateTime.MinValue;
		}

		public int GetCurrentIteration()
		{
			return GetCurrentIteration(Now());
		}

		/// <summary>
		/// The active slot's start in seconds since the epoch; -1 when no slot is active.
		/// </summary>
		public int GetCurrentIteration(DateTime currentTime)
		{
			RDEventSchedule.TimeSlot slot = ActiveSlot(currentTime);
			return slot != null ? slot.GetCurrentIteration(currentTime) : -1;
		}

		/// <summary>
		/// Length of the active slot in whole minutes; 0 when none is active.
		/// </summary>
		public int GetCurrentDuration(DateTime currentTime)
		{
			RDEventSchedule.TimeSlot slot = ActiveSlot(currentTime);
			return slot != null ? (int)(slot.endTimestamp - slot.startTimestamp).TotalMinutes : 0;
		}

		public DateTime GetDisplayEndTime(DateTime currentTime)
		{
			RDEventSchedule.TimeSlot slot = ActiveSlot(currentTime);
			return slot != null ? slot.endTimestamp : DateTime.MinValue;
		}

		/// <summary>
		/// Purchases are open as long as the slot is shown.
		/// </summary>
		public DateTime GetPurchaseEndTime(DateTime currentTime)
		{
			return GetDisplayEndTime(currentTime);
		}

		/// <summary>
		/// A timed sale gives each player the full length of the active slot from now.
		/// </summary>
		public DateTime GetNewEndTimeForTimedSales(DateTime currentTime)
		{
			return currentTime.AddMinutes(GetCurrentDuration(currentTime));
		}

		/// <summary>
		/// Adds a slot for this run of the game; refused when it is not valid or overlaps a slot.
		/// </summary>
		public bool InsertTemporaryTimeSlot(DateTime startTime, DateTime endTime)
		{
			RDEventSchedule.TimeSlot inserted = new RDEventSchedule.TimeSlot { startTimestamp = startTime, endTimestamp = endTime };
			if (!inserted.IsValid())
			{
				return false;
			}
			foreach (RDEventSchedule.TimeSlot slot in Slots())
			{
				if (slot.startTimestamp < endTime && startTime < slot.endTimestamp)
				{
					return false;
				}
			}
			m_temporarySlots.Add(inserted);
			return true;
		}
	}
}
