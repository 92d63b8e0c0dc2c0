/*
 * Inventory item that reads its image name from the view model and maps two specific item
 * references to fixed sprite asset paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryItem : UserInventoryItem
{
	/// <summary>
	/// If image_name is missing, it logs a warning and yields an empty string rather than null.
	/// </summary>
	public string image_name { get {
			var imageName = GetViewModelValue("image_name");

			if(imageName != null)
				return imageName.ToString();

			UnityEngine.Debug.LogWarning("image_name missing for: " + Ref);
			return string.Empty;
		} }

	private const string chipsItemSpritePath = "Assets/Bundles/Auto/Sprites/Global/Currency/iconbingo_scratcher.png";
	private const string xpItemSpritePath = "Assets/Bundles/Auto/Sprites/Global/Currency/XP.png";

	public InventoryItem( Dictionary< string, object > vm ) : base( vm )
	{ }

	public override string ItemSpritePath()
	{
		var path = string.Empty;

		// Any reference other than these two falls through and returns the empty path.
		switch (this.Ref){
		case "bingo_scratcher":
			path = chipsItemSpritePath;
			break;
		case "xp":
			path = xpItemSpritePath;
			break;
		}

		return path;
	}
}
