/*
 * Immutable snapshot of a goal set's saved progress: scale level, index of the current goal and
 * the start time of its cycle. It is built from inventory traits or for a newly created record.
 */
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Goals {
	public class GoalSetSaveData {
		public GoalSetSaveData(int scaleLevel, int currentGoalIndex, double latestStartTime) {
			m_scaleLevel = scaleLevel;
			m_currentGoalIndex = currentGoalIndex;
			m_latestStartTime = latestStartTime;
		}

		public int ScaleLevel { get { return m_scaleLevel; } }

		public int CurrentGoalIndex { get { return m_currentGoalIndex; } }

		public double LatestStartTime { get { return m_latestStartTime; } }

    private readonly int m_scaleLevel;
    private readonly int m_currentGoalIndex;
    private readonly double m_latestStartTime;
	}
}
