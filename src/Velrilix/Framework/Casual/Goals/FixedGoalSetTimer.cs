/*
 * Goal set timer for one fixed window, active from the earliest time up to but not including the
 * latest time, which is also its end time.
 */
namespace Velrilix.Framework.Casual.Goals {
	public class FixedGoalSetTimer : IGoalSetTimer {
		public FixedGoalSetTimer(double earliestActiveTime, double latestActiveTime) {
			m_earliestActiveTime = earliestActiveTime;
			m_latestActiveTime = latestActiveTime;
		}

		public bool IsFixed {
			get { return true; }
		}

		public double GetEndTime(double currentTime) {
			return m_latestActiveTime;
		}

		public bool IsActive(double currentTime) {
			// At exactly the latest time the set is already inactive.
			return currentTime >= m_earliestActiveTime && currentTime < m_latestActiveTime;
		}

		public double GetLatestStartTime(double currentTime) {
			return m_earliestActiveTime;
		}

		private readonly double m_earliestActiveTime;
		private readonly double m_latestActiveTime;
	}
}
