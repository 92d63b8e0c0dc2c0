/*
 * Event schedule reference data made of time slots. A slot is active from its start to its end
 * inclusive, and only when its start is before its end.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual
{
	[Group("Events")]
	public class RDEventSchedule : BaseEntityDocument
	{
		[Description("A list of all scheduled time slots in this event")]
		public List<TimeSlot> timeSlots = new List<TimeSlot>();

		[Description("For refrence only, a space to hold short commments")]
		public string comments = string.Empty;

		public class TimeSlot
		{
			public System.DateTime startTimestamp;
			public System.DateTime endTimestamp;


			public bool IsActive(DateTime currentTime)
			{
				if (!IsValid())
				{
					return false;
				}

				return startTimestamp <= currentTime && currentTime <= endTimestamp;
			}

			private int GetEpochTime(DateTime time)
			{
				return Convert.ToInt32(time.Subtract(VelrilixTimeController.Epoch).TotalSeconds);
			}

			public int GetCurrentIteration(DateTime currentTime)
			{
				// While the slot is active, its start in seconds since the epoch serves as the
				// iteration id; -1 means the slot is not active. Convert.ToInt32 rounds to the
				// nearest whole number and throws OverflowException if the seconds fall outside
				// the int range.
				if (IsActive(currentTime))
				{
					return GetEpochTime(startTimestamp);
				}
				return -1;
			}

			public bool IsValid()
			{
				if (startTimestamp >= endTimestamp)
				{
					return false;
				}
				return true;
			}
		}
	}
}
