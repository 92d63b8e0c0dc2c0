/*
 * Wraps a powerup definition for the bingo game. Both constructors pass the name, description,
 * image path and stage rewards to PowerupData and keep the localized display name. They then
 * translate the powerup's reference string into a PowerupType value, stored as an int in
 * m_powerupType, which BPPowerupLogic later switches on.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Framework.Casual;
using Bingo.ReferenceData;

namespace BingoPopGame
{	
	public class BPPowerupData : PowerupData
	{
		private static Dictionary<string, int> any;
		
		
		/// <summary>
		/// Values count up from 0 in declaration order. They are stored and compared as ints, so
		/// reordering members changes what stored types mean.
		/// </summary>
		public enum PowerupType
		{
			ExtraDaub = 0,
			DoubleDaub,
			InstantBingo,
			XpTile,
			CoinTile,
			CherryTile,
			TripleDaub,
			QuadrupleDaub
		}
		
		public string m_niceName = string.Empty;
		
		public BPPowerupData(RDPowerupItem item, RewardGroup stageRewards)
			:base(item.reference, -1, item.description_localized, "Assets/Bundles/Auto/Sprites/Global/Powerups/" + item.image + ".png", stageRewards)
		{
			m_niceName = item.name_localized;
			SetPowerupType(item.reference);
		}
		
		public BPPowerupData(string powerupName, string niceName, string description, string imagePath, RewardGroup stageRewards)
			:base(powerupName, -1, description, imagePath, stageRewards)
		{
			m_niceName = niceName;
			SetPowerupType(powerupName);
		}
		
		
		/// <summary>
		/// Unrecognised names are only logged, and m_powerupType is not assigned here.
		/// </summary>
		private void SetPowerupType(string powerupName)
		{
			switch(powerupName)
			{
			case "extra_daub":
				m_powerupType = (int)PowerupType.ExtraDaub;
				break;
			case "double_daub":
				m_powerupType = (int)PowerupType.DoubleDaub;
				break;
			case "triple_daub":
				m_powerupType = (int)PowerupType.TripleDaub;
				break;
			case "quadruple_daub":
				m_powerupType = (int)PowerupType.QuadrupleDaub;
				break;
			case "instant_bingo":
				m_powerupType = (int)PowerupType.InstantBingo;
				break;
			case "bonus_coin_tile":
				m_powerupType = (int)PowerupType.CoinTile;
				break;
			case "bonus_cherry_tile":
				m_powerupType = (int)PowerupType.CherryTile;
				break;
			case "bonus_xp_tile":
				m_powerupType = (int)PowerupType.XpTile;
				break;
			default:
				Debug.Log("Invalid powerup name provided to PowerupData! (" + powerupName + ")");
				break;
			}
		}
	}
}
