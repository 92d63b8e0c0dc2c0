/*
 * Decides whether a repeating goal window is open at a given time, and when the current window
 * began and ends. The time elapsed since the earliest active time is divided by the cycle length
 * to give a fractional iteration count. Its whole part selects the cycle's start, and its
 * fractional part tells how far into that cycle the time lies. The set is active during the first
 * cycleActivityRatio share of each cycle, and only within [earliest, latest).
 */
using System;

namespace Velrilix.Framework.Casual.Goals {

    // Determines the time parameters of a cycling goal set.
	public class CyclingGoalSetTimer : IGoalSetTimer {
		private readonly double m_earliestActiveTime;
		private readonly double m_latestActiveTime;

		private readonly double m_cycleDurationTime;
		private readonly double m_cycleActivityRatio;

		public CyclingGoalSetTimer(double earliestActiveTime, double latestActiveTime, double cycleDurationTime, double cycleActivityRatio) {
			m_earliestActiveTime = earliestActiveTime;
			m_latestActiveTime = latestActiveTime;
			m_cycleDurationTime = cycleDurationTime;
			m_cycleActivityRatio = cycleActivityRatio;
		}

		// Properties

		public bool IsFixed {
			get { return false; }
		}

		// Methods

		public double GetEndTime(double currentTime) {
			// Example: earliest 0, duration 100, ratio 0.25 and time 230 give iteration 2.3, a
			// start of 200 and an end of 225.
			return GetLatestStartTime (currentTime) + m_cycleDurationTime * m_cycleActivityRatio;
		}

		public bool IsActive(double currentTime) {
			return IsInsideTimeBounds (currentTime) && IsInsideCycleActivityBounds (currentTime);
		}
			
		public double GetLatestStartTime(double currentTime) {
			return GetCycleIterationStartTime (GetCurrentIteration (currentTime));
		}

		// Private

		private bool IsInsideTimeBounds(double currentTime) {
			return currentTime >= m_earliestActiveTime && currentTime < m_latestActiveTime;
		}

		private bool IsInsideCycleActivityBounds(double currentTime) {
			double iteration = GetCurrentIteration (currentTime);
			double iterationCompletionPct = GetIterationCompletionPct (iteration);
			return iterationCompletionPct <= m_cycleActivityRatio;
		}

		private double GetCurrentIteration(double currentTime) {
			return (currentTime - m_earliestActiveTime) / m_cycleDurationTime;
		}

		private double GetIterationCompletionPct(double iteration) {
			// Truncate rounds toward zero, so times before the earliest active time give a
			// negative fraction; IsInsideTimeBounds still rejects them.
			return iteration - Math.Truncate (iteration);
		}

		private double GetCycleIterationStartTime(double iteration) {
			return m_earliestActiveTime + Math.Truncate (iteration) * m_cycleDurationTime;
		}
	}
}
