/*
 * Pairs a goal's scaled requirement with its merged, scaled reward group, as GoalSet produces them
 * together when scaling.
 */
namespace Velrilix.Framework.Casual.Goals {

	public class ScalableGoalData {

		public ScalableGoalData(int requirement, 
		                        RewardGroup scaledRewards) {
			m_requirement = requirement;
			m_rewards = scaledRewards;
		}
		public int Requirement {
			get { return m_requirement; }
		}

		public RewardGroup Rewards {
			get { return m_rewards; }
		}
		private int m_requirement;
		private RewardGroup m_rewards;

	}
}
