using System.Collections.Generic;
using UnityEngine;
using Bingo.ReferenceData;

namespace BingoPopGame
{
	public class PowerupData
	{
		#region Constructor

		public PowerupData(RDPowerupItem item, List<Reward> stageRewards)
		{
			// The sprite path is built from the item's image name plus a fixed folder and the .png
			// extension.
			string imgPath = "Assets/Bundles/Auto/Sprites/Global/Powerups/" + item.image + ".png";
			
			Setup(item.reference, item.name_localized, item.description_localized, imgPath, stageRewards);
		}

		public PowerupData(string powerupName, string niceName, string description, string imagePath, List<Reward> stageRewards) {
			Setup(powerupName, niceName, description, imagePath, stageRewards);
		}

		private void Setup(string powerupName, string niceName, string description, string imagePath, List<Reward> stageRewards)
		{
			m_rewards = stageRewards;
			m_powerupItemName = powerupName;
			m_niceName = niceName;
			m_description = description;
			m_imagePath = imagePath;

			//Set the powerup type
			switch( powerupName ) {
				
			case "extra_daub":	
				m_powerupType = PowerupType.ExtraDaub;
				break;
				
			case "double_daub":	
				m_powerupType = PowerupType.DoubleDaub;
				break;
				
			case "instant_bingo":	
				m_powerupType = PowerupType.InstantBingo;
				break;

			case "bonus_xp_tile":
				m_powerupType = PowerupType.XpTile;
				break;

			case "bonus_coin_tile":
				m_powerupType = PowerupType.CoinTile;
				break;

			case "bonus_cherry_tile":
				m_powerupType = PowerupType.CherryTile;
				break;

			default:
				Debug.LogWarning("Invalid powerup name provided to PowerupData! (" + powerupName + ")");
				break;
			}
		}

		#endregion Constructor

		#region Accessors
		
		public List<Reward> GetRewardData() {
			return m_rewards;
		}

		#endregion Accessors

		#region Types

		public enum PowerupType {
			ExtraDaub,
			DoubleDaub,
			InstantBingo,
			XpTile,
			CoinTile,
			CherryTile,
		}

		#endregion Types

		#region Data

		/// <summary>
		/// CherryTile is the fallback type for unknown powerup names.
		/// </summary>
		public PowerupType m_powerupType = PowerupType.CherryTile;
		public string m_powerupItemName = string.Empty;
		public string m_niceName = string.Empty;
		public string m_description = string.Empty;
		public string m_imagePath = string.Empty;
		
		/// <summary>
		/// Setup replaces this list with the stage rewards passed in, which may be null.
		/// </summary>
		protected List<Reward> m_rewards = new List<Reward>();

		#endregion Data

	}

	public class PowerupLogic {

		#region SpawnPowerup

		public virtual void SpawnPowerup(PowerupData powerupData, GameData gameData) {

			//Create a list that will contain all the valid bingo cards
			List<CardData> validCards = new List<CardData>();

			//Iterate through the bingo cards in the gameData
			foreach (var card in gameData.m_bingoCards) {
				//If the card isn't locked add it to the list of valid cards
				if (!card.IsCardLocked()) {
					// Locked cards receive no powerup effect.
					validCards.Add (card);
				}
			}

			switch( powerupData.m_powerupType ) {
				
			case PowerupData.PowerupType.ExtraDaub:
				SpawnExtraDaub(validCards);
				break;
				
			case PowerupData.PowerupType.DoubleDaub:
				SpawnDoubleDaub(validCards);
				break;
				
			case PowerupData.PowerupType.InstantBingo:
				SpawnInstantBingo(validCards, powerupData);
				break;
				
			case PowerupData.PowerupType.XpTile:
			case PowerupData.PowerupType.CoinTile:
			case PowerupData.PowerupType.CherryTile:
			// Unrecognised types go down the tile path, which spawns the powerup's rewards on each
			// card.
			default:
				 SpawnTile(validCards, powerupData);
				break;
			}

		}

		public virtual void SpawnExtraDaub(List<CardData> cards) {
			
			//Daub the best cell for each card
			foreach( CardData card in cards ) {
				card.DaubBestCell();
			}
		}

		public virtual void SpawnDoubleDaub(List<CardData> cards) {
			
			//Daub the best cell for each card twice
			foreach( CardData card in cards ) {
				card.DaubBestCell();
				// Each call picks the best cell again after the first daub, so the two daubs land
				// on different cells.
				card.DaubBestCell();
			}

		}

		public virtual void SpawnInstantBingo(List<CardData> cards, PowerupData powerupData) {

			//Create a RewardData from the powerup data
			GameRewardData rewardData = new GameRewardData(new Reward("instant_bingo"), RDRewardGroup.eRewardType.PowerupTile);

			//Iterate through the cards and add the powerup reward data to the card
			foreach( var card in cards ) {
				card.SpawnRewardOnCard(rewardData);
			}

		}

		public virtual void SpawnTile(List<CardData> cards, PowerupData powerupData) {

			//PowerupData can contain multiple rewards, thus we need to get the list of rewards from the PowerupData
			//Get the rewards
			List<Reward> rewards = powerupData.GetRewardData() ?? new List<Reward>();

			//Build a list of rewardDatas
			List<GameRewardData> rewardDatas = new List<GameRewardData>();
			foreach (var reward in rewards) {
				// Null rewards are logged and skipped, so the other rewards still spawn.
				if( reward == null ) {
					Debug.LogWarning ("Invalid reward in powerup: " + powerupData.m_powerupItemName);
				} else {
				//Add the reward data to the rewardDatas
				rewardDatas.Add ( new GameRewardData(reward, RDRewardGroup.eRewardType.PowerupTile) );
				}
			}
			//Iterate through the cards and add the powerup reward data to the card
			foreach( var card in cards ) {
				// Every valid card receives every reward from the powerup, and the same
				// GameRewardData instances are shared across the cards.
				foreach (var rewardData in rewardDatas) {
					card.SpawnRewardOnCard(rewardData);
				}
			}

		}
		
		#endregion SpawnPowerup
	}

	public class PowerupLogicPatternStage : PowerupLogic
	{
	
		/// <summary>
		/// On pattern stages, instant bingo gives no reward tile. Instead it daubs the best cell
		/// three times on each unlocked card.
		/// </summary>
		public override void SpawnInstantBingo(List<CardData> cards, PowerupData powerupData)
		{
			const int BINGO_COUNT = 3;
			foreach (CardData card in cards)
			{
				for (int i = 0; i < BINGO_COUNT; ++i)
				{
					card.DaubBestCell();
				}
			}
		}
	}
}
