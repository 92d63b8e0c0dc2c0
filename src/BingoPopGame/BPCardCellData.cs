/*
 * Represents one bingo card cell. It marks itself called when a ball with its call number arrives
 * and daubs itself if auto-daub is on. It also stores rewards placed on it, raising the
 * instant-bingo or special-bingo flag for the matching reward types, and can return those rewards
 * filtered to the BP reward type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;
using Bingo.ReferenceData;

namespace BingoPopGame
{
	public class BPCardCellData : CardCellData
	{
		public bool m_specialBingo;
		public QuickDaubType? quickDaubType;
        public float calledAt;
        
		public BPCardCellData( int callNumber, int column, int row, int cardIndex, Action< CardCellData, bool > onCellStateChanged, bool bEnableAutoDaub )
			: base( callNumber, column, row, cardIndex, onCellStateChanged, null, bEnableAutoDaub )
		{ }
	
		public override void OnBallCalled( BallData newBall )
		{
			// A cell only reacts to the ball carrying its own number; every other call leaves its
			// state untouched.
			if( newBall.m_callNumber != m_callNumber )
				return;

			m_numberCalled = true;
            // The call moment is taken from the physics clock, so it matches fixed-update timing
            // rather than frame timing.
            calledAt = Time.fixedTime;

			if ( m_enableAutoDaub == true )
				DaubCell( false, true );
		}
        
		public override void AddReward( CardCellReward reward )
		{
			if (reward == null)
			{
				Debug.Log("Null reward passed to CardCell");
				return;
			}
            
			switch((EBPRewardType)reward.RewardType)
			{
				case EBPRewardType.PowerupTile:
					
					BPCardCellReward bpCardCellReward = reward as BPCardCellReward;
                    // Only a powerup whose item is "instant_bingo" raises the instant-bingo flag;
                    // other powerups are stored without a flag.
                    if (bpCardCellReward != null && bpCardCellReward.GetReward().ItemName == "instant_bingo")
                    {
                        m_instantBingo = true;
                    }
					break;
				case EBPRewardType.SpecialTile:
				case EBPRewardType.MapTile:
					m_specialBingo = true;
					break;
				default:
					break;
			}
            
			// The reward list is created on the first reward, so a cell with no rewards keeps it
			// null.
			if(m_rewards == null)
				m_rewards = new List<CardCellReward>();
			
			//Add the new reward to the list
			m_rewards.Add(reward);
			
			// Listeners hear about the state change before the reward-added hook runs.
			OnCellStateChanged(false);
			
			OnCellRewardAdded();
		}
       
		public List<BPCardCellReward> GetCellRewards()
		{
			List<BPCardCellReward> rewards = new List<BPCardCellReward>();
            if (m_rewards == null)
                return rewards;
			foreach (CardCellReward reward in m_rewards) 
			{
                // Rewards of the base type are skipped, so the result can hold fewer entries than
                // the stored list.
                BPCardCellReward bpReward = reward as BPCardCellReward;
                if (bpReward != null)
                    rewards.Add(bpReward);
			}
			return rewards;
		}
	}
}
