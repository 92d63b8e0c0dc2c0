using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	/// <summary>
	/// Serializable so the prize list can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public struct WeightedValue
	{
		public string m_sItemRef;
		public float m_fValue;		// the value of the thing we won.  if this is a physical good, set folks to -1.0 for infinity
		public int m_nWeight;		// higher value = better chance of winning

		/// <summary>
		/// The item reference defaults to null. A prize without one logs an error when won and adds
		/// no reward.
		/// </summary>
		public WeightedValue(float fValue, int nWeight, string sItemRef = null)
		{
			m_sItemRef = sItemRef;
			m_fValue = fValue;
			m_nWeight = nWeight;
		}
	}
	
	/// <summary>
	/// Inspector-driven configuration data for a bonus round.
	/// Be sure to add a cast to this class in your derived bonus classes,
	/// And use that data to configure things in the UI based on it
	/// </summary>
	[System.Serializable]
	public class BonusRoundLogicConfig
	{
		/// <summary>
		/// List of odds
		/// each float is a pecentage, 0.0->1.0, with 1.0 being certainty
		/// and 0.0 being no chance.
		/// The number of elements here should be your number of drawings.
		/// If your game pays out the same, but doesn't repeat drawings, then set your array like myArray = {1, 1, 0, 0}
		/// </summary>
		public List<float> m_winOddsPerRound;
				
		/// <summary>
		/// List of potential outcomes
		/// These are weighted items
		/// so give values a weight such that chance of an outcome can be computed by that weight / all weights
		/// </summary>
		public List<WeightedValue> m_values;
		
		/// <summary>
		/// How much did they wager to take this bonus game?
		/// </summary>
		public float m_wagerAmount;

		/// <summary>
		/// A multiplier to be applied to the reward value
		/// </summary>
		public float m_rewardMultiplier = 1.0f;

		// identifier of the source spin that granted this bonus round, used for analytics
		// each config needs to have a new identifier made for it before use, so this should be non-public
		private Guid m_baseGameIdentifier;
		private Guid m_roundIdentifier; // an identifier for this specific round of the 50-50 bonus, we generate one per round

		// an analytics value that represents what type of bonus round this is, unfortunately we use this *everywhere*
		private int m_type;

		/// <summary>
		/// Identifiers and type stay unset until Initialize runs.
		/// </summary>
		public BonusRoundLogicConfig()
		{
		}

		/// <summary>
		/// After the details are set in the inspector, we also need to set up the identifiers used for analytics tracking,
		/// Call this function to set them up.
		/// </summary>
		public void Initialize(Guid baseGameID, int bonusType)
		{
			m_baseGameIdentifier = baseGameID;
			// Each call makes a new round identifier, so initializing one config twice gives it a
			// new round id but keeps the given base game id.
			m_roundIdentifier = Guid.NewGuid();
			m_type = bonusType;
		}

		public int GetBonusType()
		{
			return m_type;
		}

		public Guid GetRoundID()
		{
			return m_roundIdentifier;
		}

		public Guid GetBaseGameRoundID()
		{
			return m_baseGameIdentifier;
		}

		public int TotalRounds
		{
			get
			{
				// With no odds list there are no rounds, and BonusRoundData rejects the config.
				if(m_winOddsPerRound == null) return 0;
				return m_winOddsPerRound.Count;
			}
		}

		/// <summary>
		/// Sub-classes are free to return an analytics data dictionary to be sent as the "feature_specific" dictionary data, 
		/// in the data requried as part of the unlucky_streak analytics event
		/// </summary>
		public virtual Dictionary<string, object> GetAnalyticsData()
		{
			// Only the base game id is sent. Overrides can add the round id, the type or other
			// fields.
			return new Dictionary<string, object> { { "base_game_id", m_baseGameIdentifier } };
		}
	}
}
