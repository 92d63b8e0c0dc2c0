/*
 * Describes one reward that can sit on a card cell: a type code, display text, an icon path and an
 * optional reward group. The type is stored as an int, so subclasses can pass codes beyond
 * ERewardType through the protected constructor. CardCellData checks the code for BingoTile.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{	
	// Base class for all cell rewards.
	public class CardCellReward
	{
		public const int DefaultDisplayPriority = 100;

		public enum ERewardType
		{	
			DaubTile = 0,
			DoubleDaubTile = 1,
			BingoTile = 2,
			PowerupTile = 3,
			CollectionTile = 4
		};

		public string m_summaryName = string.Empty;
		public string m_summaryNamePlural = string.Empty;
		public string m_IconPath = string.Empty;
		private int m_type = 0;
		public RewardGroup m_rewards;
		
		/// <summary>
		/// With no argument the type is 0, which is DaubTile.
		/// </summary>
		public CardCellReward() : this(0)
		{}
		
		public CardCellReward(ERewardType rewardType) : this((int)rewardType)
		{}

		protected CardCellReward(int rewardType)
		{
			m_type = rewardType;
		}

		public int RewardType
		{
			get{ return m_type; }
		}
		
		public virtual int GetDisplayPriority()
		{
			// all rewards should be unique by default. 
			return DefaultDisplayPriority;
		}

		public string AsString()
		{
			return "Cell Reward - " + m_summaryName; 
		}
	}
}
