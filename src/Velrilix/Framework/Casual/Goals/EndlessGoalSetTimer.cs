/*
 * Goal set timer that opens at a fixed earliest time and never closes: the end time is
 * double.MaxValue and the latest start never moves, whatever the current time.
 */
namespace Velrilix.Framework.Casual.Goals {
	public class EndlessGoalSetTimer : IGoalSetTimer {
		public EndlessGoalSetTimer(double earliestActiveTime) {
			m_earliestActiveTime = earliestActiveTime;
		}

		public bool IsFixed {
			get { return true; }
		}

		public double GetEndTime(double currentTime) {
			return double.MaxValue;
		}

		public bool IsActive(double currentTime) {
			return currentTime >= m_earliestActiveTime;
		}

		public double GetLatestStartTime(double currentTime) {
			return m_earliestActiveTime;
		}

		private readonly double m_earliestActiveTime;
	}
}
