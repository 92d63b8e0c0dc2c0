using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	/// <summary>
	/// Data storage class for round-specific information
	/// This class is internal to the bonus logic and not used by the base game
	/// </summary>
	public class BonusRoundData 
	{
		/// <summary>
		/// Outcome of one round: the win flag, the unscaled prize value and the item reference,
		/// which is null when no prize was picked.
		/// </summary>
		public class WinResult
		{
			public bool m_win;
			public float m_value;
			public string m_item;

			public WinResult(bool bWin, float fValue, string sItem)
			{
				m_win = bWin;
				m_value = fValue;
				m_item = sItem;
			}
		}

		protected int m_currentRound;

		private Action<int, WinResult> m_onRoundComplete; // onRoundEnded callback
		private List<WinResult> m_results;

		private BonusRoundLogicConfig m_config;
		private BonusRoundSummaryData m_summaryData;

		public BonusRoundData(BonusRoundLogicConfig logicData, BonusRoundSummaryData gameSummaryData)
		{
			m_config = logicData;
			m_summaryData = gameSummaryData;
			m_totalWeight = 0;
			m_results = null;		

			// With an invalid config the results list stays null, and SetRoundOutcome and
			// GetRoundOutcome log an error instead of storing or reading.
			if(m_config == null || m_config.m_values == null || m_config.m_winOddsPerRound == null)
			{
				Debug.LogError("Invalid configuration data");
				return;
			}

			// total the weights of all the prizes combined
			// so we can generate an RNG based on them
			for(int i = 0; i < m_config.m_values.Count; i++)
			{
				// Sum of all weights, e.g. weights 5, 3 and 2 give 10; the logic rolls against
				// this total.
				m_totalWeight += m_config.m_values[i].m_nWeight;
			}

			// allocate a result for each round
			m_results = new List<WinResult>(m_config.m_values.Count);
		}

		public int CurrentRound
		{
			get {return m_currentRound;}
		}

		/// <summary>
		/// Set only in the constructor, and left at 0 when the config is invalid.
		/// </summary>
		public int m_totalWeight {get; protected set;}

		/// <summary>
		/// Generate an outcome for the round and store it within the data
		/// </summary>
		public void SetRoundOutcome(bool bWin, float fValue, string sItemRef)
		{
			if(m_results == null || m_currentRound >= m_config.TotalRounds)
			{
				Debug.LogError("Invalid round played");
				return;
			}

			// Setting the same round again overwrites its result instead of adding a second one.
			if(m_results.Count > m_currentRound)
			{
				m_results[m_currentRound] = new WinResult(bWin, fValue, sItemRef);
			}
			else
			{
				m_results.Add(new WinResult(bWin, fValue, sItemRef));
			}
		}

		public WinResult GetRoundOutcome()
		{
			if(m_results == null || m_currentRound >= m_results.Count)
			{
				Debug.LogError("Invalid round result");
				return null;
			}

			return m_results[m_currentRound];
		}

		public List<WinResult> GetAllOutcomes()
		{
			return m_results;
		}

		public void PlayRound()
		{
			if(m_results == null || m_currentRound >= m_results.Capacity)
			{
				Debug.LogError("Invalid round data");
				m_onRoundComplete(-1, null); // invalid round
				return;
			}

			// notify user
			if(m_onRoundComplete != null)
			{
				// The callback gets the index of the round just played; the index only advances
				// afterwards.
				m_onRoundComplete(m_currentRound, m_results[m_currentRound]);
			}

			m_currentRound++;
		}

		public void SetupCallbacks(BonusRoundCallbackData callbacks)
		{
			m_onRoundComplete = callbacks.m_onRoundEnded;	
		}

		public void AddRewardToSummary(string itemName, int quantity)
		{
			m_summaryData.AddReward(itemName, quantity);
		}

		public void AddRewardsToSummary(List<KeyValuePair<string, int>> rewards)
		{
			m_summaryData.AddRewards(rewards);
		}
	}
}
