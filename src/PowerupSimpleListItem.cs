/*
 * Fills one list row with a powerup's sprite, its name and an optional description, and maps item
 * names to rarity labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;

public class PowerupSimpleListItem : MonoBehaviour
{
	public static string commonPowerupText = "Common";
	public static string uncommonPowerupText = "Rare";
	public static string rarePowerupText = "EPIC!";

	public Image powerupImage;

	public BPText rarityTitle;

	public BPText toolTipText;

	public void Initialize(RDPowerupItem powerup) 
	{
		string path = "Assets/Bundles/Auto/Sprites/Global/Powerups/" + powerup.image + ".png";
		// The sprite loads through a callback, so the image updates after Initialize returns.
		BingoPop.Get().Resources.LoadSprite(path, delegate(bool success, Sprite sprite) {
			powerupImage.sprite = sprite;
		}, false);
		
		rarityTitle.SetText(powerup.name_localized, true);
		// The name is set first and then rewritten with "Bonus " removed from the displayed text.
		rarityTitle.SetText(rarityTitle.GetTextComponent().text.Replace("Bonus ", string.Empty), true);
		if (toolTipText != null )
		{
			toolTipText.SetText(powerup.description_localized, true);
		}
	}

	public static string GetRarityString(string itemName)
	{
		// "uncommon" is checked before "common" because it contains that word. So "x_uncommon"
		// gives "Rare", and a name matching neither gives "Common".
		var rarityString = "Common";
		if (itemName.Contains("uncommon"))
		{
			rarityString = uncommonPowerupText;
		}
		else if (itemName.Contains("common"))
		{
			rarityString = commonPowerupText;
		}
		else if (itemName.Contains("rare"))
		{
			rarityString = rarePowerupText;
		}
		return rarityString;
	}
}
