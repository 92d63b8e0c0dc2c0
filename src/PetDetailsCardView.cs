/*
 * Card that shows one pet with its adventure duration, Snack cost and first payout. It switches
 * between the available and unavailable groups depending on whether the pet is already in a slot.
 * Tapping the card passes the pet's data to the callback given in Setup.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Bingo.ReferenceData;

public class PetDetailsCardView : PetDetailsView
{
	public BPText         adventureDuration;
	public Text           adventureCost;
	public Text           payoutAmount;
	public Image          payoutIcon;

	public GameObject     availableGroup;
	public GameObject     unavailableGroup;

	private Action<RDPetItem> petSelectCallback;

	public void Setup( PetAdventureSceneController sceneController
	                 , PetDataController dataController, RDPetItem petData, PetItem pet
	                 , Action<RDPetItem> petSelectCallback = null )
	{
		// Set before AssignPet because AssignPet's rarity colouring reads the scene controller's
		// colour list.
		this.sceneController = sceneController;
		// AssignPet ignores null arguments, so pet and petData must be non-null or petItem below
		// stays unset.
		AssignPet( pet, petData );
		this.petSelectCallback = petSelectCallback;

		bool isAvailable = petItem.IsAvailable();
		availableGroup.SetActive( isAvailable );
		unavailableGroup.SetActive( !isAvailable );

		// Adventure
		RDPetAdventure  adventure = dataController.GetAdventure( petData.adventureReference );
		TimeSpan duration  = BingoPop.Get().m_time.SecondsToTimeSpan( adventure.duration );
		string   durationString = BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString( duration );
		adventureDuration.SetText( durationString, true, false );

		Velrilix.Framework.Casual.RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup( adventure.rewardGroupName );
		// Only the first reward of the adventure's group is shown, so the group must yield at
		// least one reward.
		Velrilix.Framework.Casual.Reward reward           = rewardGroup.GetRewards( BingoPop.Get().Inventory )[ 0 ];
		string spritePath = InventoryHelper.GetInventoryItemSpritePath( reward.ItemName, false );
		if ( !string.IsNullOrEmpty( spritePath ) )
		{
			// The sprite arrives through a callback, so the icon is replaced only if loading
			// succeeded and the icon still exists.
			BingoPop.Get().Resources.LoadSprite( spritePath, (success, sprite) =>
			{
				if (success && sprite != null && payoutIcon != null)
					payoutIcon.sprite = sprite;
			}, false);
		}
		payoutAmount.text = reward.GetQuantity().ToString();

		adventureCost.text = dataController.GetAdventureCost( petData.reference ).ToString();
	}

	#region Event Handlers
	public void OnPetSelect()
	{
		if ( petSelectCallback != null )
			petSelectCallback( this.petData );
	}
	#endregion
}
