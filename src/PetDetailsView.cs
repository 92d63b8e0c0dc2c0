/*
 * Base view for a pet: shows its name, loads the detail icon into the portrait, and tints the
 * rarity images by the pet's rarity.
 */
using UnityEngine;
using UnityEngine.UI;

using Bingo.ReferenceData;

public class PetDetailsView : MonoBehaviour
{
	public Image          petPortrait;
	public BPText         petName;
	public Image[]        rarityImages;
			
	protected PetItem              petItem;
	protected RDPetItem            petData;
	protected PetAdventureSceneController sceneController;

	void Awake()
	{
		// The portrait stays hidden until a detail icon has loaded.
		petPortrait.enabled = false;
	}
			
	public virtual void AssignPet( PetItem petItem, RDPetItem petData )
	{
		if ( petItem == null || petData == null )
			return;

		this.petItem = petItem;
		this.petData = petData;

		if ( petName != null )
			petName.SetText( this.petData.display_name, true, false );

		if ( !string.IsNullOrEmpty( this.petData.detailIcon ) )
		{
			BingoPop.Get().Resources.LoadSprite( this.petData.detailIcon, (success, sprite) =>
			{
				if ( success && sprite != null && petPortrait != null )
				{
					petPortrait.sprite  = sprite;
					petPortrait.enabled = true;
				}
			}, false);
		}
				
		UpdateRarityColour();
	}

	protected virtual void UpdateRarityColour()
	{
		Color rarityColour = Color.white;
		// Rarity is 1-based: rarity 1 uses colour index 0. The colour stays white when there is no
		// scene controller or the rarity lies past the colour list.
		int   arrayIndex   = petData.rarity - 1;

		if ( sceneController != null && arrayIndex < sceneController.petRarityColours.Length )
			rarityColour = sceneController.petRarityColours[ arrayIndex ];

		SetRarityColour( rarityColour );
	}

	protected void SetRarityColour( Color colour )
	{
		foreach( Image image in rarityImages )
		{
			image.color = colour;
		}
	}
}
