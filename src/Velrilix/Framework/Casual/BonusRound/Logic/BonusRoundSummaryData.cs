using System.Collections.Generic;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	/// <summary>
	/// This data storage class holds the summary information about the bonus game which is
	/// Passed back to the base game
	/// </summary>
	public class BonusRoundSummaryData  
	{
		protected BonusRoundLogicConfig m_lastConfig;
		/// <summary>
		/// A list rather than a dictionary, so the same item can appear several times, once per
		/// reward.
		/// </summary>
		protected List<KeyValuePair<string, int>> m_rewards;

		public BonusRoundSummaryData(BonusRoundLogicConfig gameConfig)
		{
			m_lastConfig = gameConfig;
			m_rewards = new List<KeyValuePair<string, int>>();
		}

		/// <summary>
		/// AddRewards goes through this method, so an override also covers batch adds.
		/// </summary>
		public virtual void AddReward(string itemName, int quantity)
		{
			m_rewards.Add(new KeyValuePair<string, int>(itemName, quantity));
		}

		public void AddRewards(List<KeyValuePair<string, int>> rewards)
		{
			for(int i = 0; i < rewards.Count; i++)
			{
				AddReward(rewards[i].Key, rewards[i].Value);
			}
		}

		public List<KeyValuePair<string, int>> GetRewards()
		{
			// Returns the stored list itself, so changes made by the caller change the summary.
			return m_rewards;
		}
	}
}
