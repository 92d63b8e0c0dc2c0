/*
 * Maps adventure slot numbers to the owned pets placed in them, and changes a pet's slot index and
 * return time to start, end or clear an adventure. A slot has no stored record: every lookup scans
 * the owned pets from the data controller for a matching slot index. The buyout price comes from
 * the adventure's cost and the share of its time still left.
 */
using Bingo.ReferenceData;
using System;
using UnityEngine;

public class PetAdventureController
{
	private BPInventoryController inventoryController;

	public PetAdventureController(PetDataController dataController)
	{
		this.dataController = dataController;
		this.inventoryController = BingoPop.Get().Inventory;
	}

	public PetDataController dataController { get; private set; }

	/// <summary>
	/// Returns the catalog data of the first owned pet whose slot index matches, or null if no pet
	/// is in that slot.
	/// </summary>
	public RDPetItem GetPetDataForSlot(int slotNumber)
	{
		foreach (PetItem current in this.dataController.GetAllInventoryPets())
		{
			if (current.GetSlotIndex() == slotNumber)
			{
				return this.dataController.GetPet(current.m_reference);
			}
		}
		return null;
	}

	public PetItem GetInventoryPet(string reference)
	{
		foreach (PetItem current in this.dataController.GetAllInventoryPets())
		{
			if (current.m_reference == reference)
			{
				return current;
			}
		}
		return null;
	}

	public RDPetAdventure GetAdventureForSlot(int slotNumber)
	{
		RDPetItem petItem = this.GetPetDataForSlot(slotNumber);
		if (petItem == null)
		{
			return null;
		}
		return this.dataController.GetAdventure(petItem.adventureReference);
	}

	/// <summary>
	/// Setting the return time to endTime (the current time for a buyout) leaves zero time
	/// remaining, so the pet reads as ready to collect.
	/// </summary>
	public void EndAdventure(int slotNumber, DateTime endTime)
	{
		RDPetItem petItem = this.GetPetDataForSlot(slotNumber);
		PetItem inventoryPet = this.GetInventoryPet(petItem.reference);
		inventoryPet.SetReturnTime(endTime);
	}

	public void StartAdventure(string petRef, int slotNumber, DateTime startTime)
	{
		PetItem inventoryPet = this.GetInventoryPet(petRef);
		RDPetAdventure adventureForPet = this.dataController.GetAdventureForPet(petRef);
		inventoryPet.SetSlotIndex(slotNumber);
		// The return time is the start time plus the adventure's duration in seconds.
		inventoryPet.SetReturnTime(startTime.AddSeconds(adventureForPet.duration));
	}

	public int GetBuyoutCost(int slotNumber)
	{
		RDPetItem petItem = this.GetPetDataForSlot(slotNumber);
		if (petItem == null)
		{
			return 0;
		}
		RDPetAdventure adventure = this.dataController.GetAdventure(petItem.adventureReference);
		PetItem inventoryPet = this.GetInventoryPet(petItem.reference);
		if (adventure != null)
		{
			DateTime dateTime = BingoPop.Get().m_time.UtcNow();
			// Example: 1800 s left of a 3600 s adventure gives 0.5. With an adventure cost of 40
			// and a buyout multiplier of 1.5, the cost is ceil(40 × 0.5 × 1.5) = 30 snacks.
			float remainingFraction = (float)inventoryPet.GetAdventureTimeRemaining(dateTime).TotalSeconds / (float)adventure.duration;
			return Mathf.CeilToInt((float)this.dataController.GetAdventureCost(inventoryPet.m_reference) * remainingFraction * this.dataController.AdventureSet.buyoutMultiplier);
		}
		return 0;
	}

	public void ClearSlot(int slotNumber)
	{
		RDPetItem petItem = this.GetPetDataForSlot(slotNumber);
		PetItem inventoryPet = this.GetInventoryPet(petItem.reference);
		// A slot index of -1 matches no slot, so later lookups for this slot return null.
		inventoryPet.SetSlotIndex(-1);
	}
}
