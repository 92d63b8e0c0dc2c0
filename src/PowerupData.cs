/*
 * Describes a powerup for display: its item name, localized name, description and sprite path, a
 * type derived from the item name, and the stage reward list it was built with. Both constructors
 * go through Setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupData
{
	public enum PowerupType
	{
		ExtraDaub,
		DoubleDaub,
		InstantBingo,
		XpTile,
		CoinTile,
		CherryTile
	}

	public PowerupType m_powerupType = PowerupType.CherryTile;
	public string m_powerupItemName = string.Empty;
	public string m_niceName = string.Empty;
	public string m_description = string.Empty;
	public string m_imagePath = string.Empty;
	protected List<Reward> m_rewards = new List<Reward>();

	public PowerupData(Powerup item, List<Reward> stageRewards)
	{
		// The sprite path is built from the item's image name under the global powerups folder.
		string imagePath = "Assets/Bundles/Auto/Sprites/Global/Powerups/" + item.image + ".png";
		Setup(item.Ref, item.name_localized, item.description_localized, imagePath, stageRewards);
	}

	public PowerupData(string powerupName, string niceName, string description, string imagePath, List<Reward> stageRewards)
	{ 
	    Setup(powerupName, niceName, description, imagePath, stageRewards);
	}

	private void Setup(string powerupName, string niceName, string description, string imagePath, List<Reward> stageRewards)
	{
		// The caller's list is stored by reference, so later changes to it show through
		// GetRewardData.
		m_rewards = stageRewards;

		m_powerupItemName = powerupName;
		m_niceName = niceName;
		m_description = description;
		m_imagePath = imagePath;

		switch (powerupName)
		{
		case "extra_daub":
			m_powerupType = PowerupType.ExtraDaub;
			break;
		case "double_daub":
			m_powerupType = PowerupType.DoubleDaub;
			break;
		case "instant_bingo":
			m_powerupType = PowerupType.InstantBingo;
			break;
		case "bonus_coin_tile":
			m_powerupType = PowerupType.CoinTile;
			break;
		case "bonus_cherry_tile":
			m_powerupType = PowerupType.CherryTile;
			break;
		case "bonus_xp_tile":
			m_powerupType = PowerupType.XpTile;
			break;	
		// Unknown names log a warning and keep the CherryTile default.
		default:
			Debug.LogWarning("Invalid powerup name provided to PowerupData! (" + powerupName + ")");
			break;
		}
	}

	public List<Reward> GetRewardData()
	{
		return m_rewards;
	}
}
