/*
 * Turns a cycle schedule (a start weekday or any day, plus an hour and minute) into a cycling
 * timer. The first cycle starts at the next matching moment at or after the given start. A cycle
 * lasts a week with a fixed weekday and a day otherwise. Times are converted to seconds since
 * VelrilixTimeController.Epoch.
 */
using System;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual.Goals {
	public class GoalSetCycleSchedule {
		protected RDGoalSetCycleSchedule m_cycleScheduleData;

		public GoalSetCycleSchedule(RDGoalSetCycleSchedule cycleScheduleData) {
			m_cycleScheduleData = cycleScheduleData;
		}

		private const float DAILY_CYCLE_DURATION_IN_HOURS = 24f;
		private const float WEEKLY_CYCLE_DURATION_IN_HOURS = DAILY_CYCLE_DURATION_IN_HOURS * 7f;

		public CyclingGoalSetTimer CreateGoalSetTimer(DateTime startTimestamp, DateTime endTimestamp) {
			
			DateTime firstStartDay = FirstCycleStartTime(startTimestamp);
			DateTime firstEndDay = firstStartDay.AddHours(DurationInHours());
			DateTime firstNextStartDay = FindNextOccurenceOfCycleStartDay(firstEndDay);
			// Seconds between the first start and the following start, e.g. 86400 for a daily
			// schedule.
			double daysOffset = (firstNextStartDay - firstStartDay).TotalSeconds;

			double startTimeInEpoch = GetStartTime(startTimestamp);
			double endTimeInEpoch = GetEndTime(endTimestamp);
			double cycleDuration = DurationInSeconds();
			// Ratio of cycle length to that gap; for both daily and weekly schedules the gap
			// equals the duration, giving 1.
			double cycleLoopStartOffset = cycleDuration / daysOffset;
			return new CyclingGoalSetTimer(startTimeInEpoch, endTimeInEpoch, daysOffset, cycleLoopStartOffset);
		}

		public bool CyclesDaily() {
			return m_cycleScheduleData.startDay == GoalSetCycleStartDay.Any;
		}

		protected double GetStartTime(DateTime startTimestamp) {
			return GetEpochTime(FirstCycleStartTime(startTimestamp));
		}

		protected double GetEndTime(DateTime endTimestamp) {
			return GetEpochTime(endTimestamp);
		}

		protected DateTime FirstCycleStartTime(DateTime startTimestamp) {
			return FindNextOccurenceOfCycleStartDay(startTimestamp);
		}

		protected DateTime FindNextOccurenceOfCycleStartDay(DateTime startingTime) {
			int daysUntilNextDay = DaysUntilNextDayOfWeek(startingTime.DayOfWeek);
			DateTime result = startingTime.Date.AddDays(daysUntilNextDay).AddHours(m_cycleScheduleData.startHour).AddMinutes(m_cycleScheduleData.startMinute);
			// A time earlier than the input moves a full cycle on, so a daily 09:00 schedule seen
			// from 10:30 gives tomorrow 09:00; an exact match is kept.
			return result < startingTime ? result.AddDays(MaxCycleDays()) : result;
		}

		protected int DaysUntilNextDayOfWeek(DayOfWeek currentDayOfWeek) {
			if (!HasFixedDayOfWeek()) {
				return 0;
			}
			int result = ((int) DayOfWeek()) - ((int) currentDayOfWeek);
			// Wraps into the coming week: target Monday (1) from Friday (5) gives -4 + 7 = 3 days.
			return result < 0 ? result + 7 : result;
		}

		protected double DurationInSeconds() {
			return (double) DurationInHours() * 60f * 60f;
		}

		protected float DurationInHours() {
			return HasFixedDayOfWeek() ? WEEKLY_CYCLE_DURATION_IN_HOURS : DAILY_CYCLE_DURATION_IN_HOURS;
		}

		protected int MaxCycleDays() {
			return HasFixedDayOfWeek() ? 7 : 1;
		}

		protected DayOfWeek DayOfWeek() {
			return (System.DayOfWeek) m_cycleScheduleData.startDay;
		}

		protected bool HasFixedDayOfWeek() {
			return m_cycleScheduleData.startDay != GoalSetCycleStartDay.Any;
		}

		protected double GetEpochTime(DateTime time) {
			return (time - VelrilixTimeController.Epoch).TotalSeconds;
		}
	}
}
