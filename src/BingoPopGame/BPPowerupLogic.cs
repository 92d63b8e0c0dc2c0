/*
 * Applies a triggered powerup to every unlocked bingo card. SpawnPowerup filters the cards, picks
 * an effect from the powerup's type, then hands the powerup to the base call-number logic. Daub
 * powerups mark cells directly, while instant bingo and tile powerups place cell rewards on the
 * cards.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Framework.Casual;

namespace BingoPopGame
{
	public class BPPowerupLogic : CallNumberPowerupLogic
	{
		public BPPowerupLogic(GameData gd, PowerupLogicConfig config) : base(gd, config)
		{

		}
		
		public override void SpawnPowerup(PowerupData powerupData)
		{

			List<BPCardData> validCards = new List<BPCardData>();
			// The typed foreach casts each card, so every entry in m_bingoCards must be a
			// BPCardData.
			foreach(BPCardData cardData in m_gameData.m_bingoCards)
			{
				if (!cardData.IsCardLocked())
				{
					validCards.Add(cardData);
				}
			}

			switch(powerupData.m_powerupType)
			{
			case (int)BPPowerupData.PowerupType.ExtraDaub:
				SpawnDaubs(validCards, 1);
				break;
			case (int)BPPowerupData.PowerupType.DoubleDaub:
				SpawnDaubs(validCards, 2);
				break;
			case (int)BPPowerupData.PowerupType.TripleDaub:
				SpawnDaubs(validCards, 3);
				break;
			case (int)BPPowerupData.PowerupType.QuadrupleDaub:
				SpawnDaubs(validCards, 4);
				break;
			case (int)BPPowerupData.PowerupType.InstantBingo:
				SpawnInstantBingo(validCards, powerupData);
				break;
				
			// XpTile, CoinTile, CherryTile and any unmatched type all fall through to SpawnTile.
			default:
				SpawnTile(validCards, powerupData);
				break;
			}

			base.SpawnPowerup(powerupData);
		}
		
		/// <summary>
		/// Each card gets numDaubs separate DaubBestCell calls; for example, a TripleDaub on two
		/// unlocked cards makes six calls.
		/// </summary>
		public virtual void SpawnDaubs(List<BPCardData> cards, int numDaubs)
		{
			foreach(BPCardData cardData in cards)
			{
				for (int i=0; i<numDaubs; i++)
				{
					cardData.DaubBestCell();
				}
			}
		}
		
		public virtual void SpawnInstantBingo(List<BPCardData> cards, PowerupData powerupData)
		{
			// One reward object is created, and that same instance is spawned on every card.
			BPCardCellReward reward = new BPCardCellReward(new Reward("instant_bingo"), EBPRewardType.PowerupTile);
			foreach(BPCardData cardData in cards)
			{
				cardData.SpawnRewardOnCard(reward);
			}
		}
		
		public virtual void SpawnTile(List<BPCardData> cards, PowerupData powerupData)
		{
			RewardGroup rewardGroup = powerupData.GetRewardData();
			List<BPCardCellReward> rewards = new List<BPCardCellReward>();
			// Null entries in the reward group are logged and skipped, and every remaining reward
			// is placed on each card.
			foreach(Reward reward in rewardGroup.Rewards)
			{
				if (reward == null)
				{
					Debug.Log("Invalid reward in powerup: " + powerupData.m_powerupItemName);
					continue;
				}
				
				rewards.Add(new BPCardCellReward(reward, EBPRewardType.PowerupTile));
			}
			
			foreach(BPCardData cardData in cards)
			{
				foreach(BPCardCellReward cellReward in rewards)
				{
					cardData.SpawnRewardOnCard(cellReward);
				}
			}
		}
	}
}
