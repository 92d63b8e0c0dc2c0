/*
 * Serves the pet data: the adventure set and level set read from the data store, the owned pets,
 * adventure costs and slot unlock rules. FetchData fills AdventureSet and LevelSet, so it must run
 * before any method that reads them. It runs again whenever the store reports new data, and then
 * can also grant back starter level pets the player should own but lacks. It also sends the
 * analytics and scoreboard events for sending pets out and spending snacks.
 */
using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Library.Inventory;
using Velrilix.Library.ReferenceData;

public class PetDataController : DepotController
{
	private InventoryController m_inventoryController;

	private string adventureSetReference = "pet_adventure_sets_default";

	private RewardGroups m_rewardGroups;

	public RDPetAdventureSet AdventureSet { get; private set; }

	public PetLevelsSet LevelSet { get; private set; }

	private DepotEntity<RDPetAdventureSet> m_PetAdventureSets
	{
		get
		{
			return ((BPDataStoreController)base.m_dataStoreController).Data.M30_PetAdventureSets;
		}
	}

	private DepotEntity<RDPetLevelsSet> m_PetLevelSets
	{
		get
		{
			return ((BPDataStoreController)base.m_dataStoreController).Data.M25_PetLevelsSets;
		}
	}

	public PetDataController(BPDataStoreController controller, InventoryController inventory, RewardGroups rewardGroups) : base(controller)
	{
		this.m_inventoryController = inventory;
		this.m_rewardGroups = rewardGroups;
	}

	/// <summary>
	/// Reloads the sets on every data update. The repair pass runs only when its feature flag is
	/// on.
	/// </summary>
	public override void OnDataUpdated()
	{
		base.OnDataUpdated();
		this.FetchData();
		if (BingoPop.Get().features.GetValue("enable_pets_migration_check"))
		{
			this.CheckForMigrationRepairs();
		}
	}

	public bool HasUncollectedPets()
	{
		foreach (PetItem current in this.GetAllInventoryPets())
		{
			// A pet counts as uncollected when it is not available and its return time is now or
			// past.
			if (!(current == null) && !current.IsAvailable())
			{
				DateTime returnTime = current.GetReturnTime();
				double totalSeconds = (returnTime - BingoPop.Get().m_time.UtcNow()).TotalSeconds;
				if (totalSeconds <= 0.0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Lists the owned pets in catalog order, skipping any catalog pet whose quantity is zero.
	/// </summary>
	public List<PetItem> GetAllInventoryPets()
	{
		List<RDPetItem> allPetItems = BingoPop.Get().Catalogs.GetAllPetItems();
		List<PetItem> inventoryPets = new List<PetItem>();
		foreach (RDPetItem current in allPetItems)
		{
			if (this.m_inventoryController.QuantityOfItem(current.reference) > 0)
			{
				inventoryPets.Add(this.m_inventoryController.GetItem<PetItem>(current.reference));
			}
		}
		return inventoryPets;
	}

	private void CheckForMigrationRepairs()
	{
		int xp = this.m_inventoryController.QuantityOfItem("pet_xp");
		int level = this.LevelSet.GetLevelForXP(xp);
		// Checks levels 1 up to the player's level, capped at 60. Even with no XP, level 1 is
		// checked.
		int maxLevel = Mathf.Clamp(level, 1, 60);
		for (int i = 1; i <= maxLevel; i++)
		{
			RewardGroup rewardGroupForLevel = this.GetRewardGroupForLevel(i);
			if (rewardGroupForLevel != null)
			{
				// Only the first reward of each level is checked, and only when it is a catalog
				// pet. A missing pet is granted one.
				RDPetItem petItem = BingoPop.Get().Catalogs.GetPetItem(rewardGroupForLevel.Rewards[0].ItemName);
				if (petItem != null)
				{
					int quantity = this.m_inventoryController.QuantityOfItem(petItem.reference);
					if (quantity == 0)
					{
						this.m_inventoryController.Transaction(new Dictionary<string, int>
						{
							{
								petItem.reference,
								1
							}
						}, "pet_adventure", "missing_pets_correction");
					}
				}
			}
		}
	}

	public void FetchData()
	{
		string levelSetReference = BingoPop.Get().gameSettings.GetString("pets_level_set");
		this.AdventureSet = this.m_PetAdventureSets.Get(this.adventureSetReference);
		RDPetLevelsSet data = this.m_PetLevelSets.Get(levelSetReference);
		this.LevelSet = new PetLevelsSet(data);
		// The adventure set's asset bundle is downloaded only when the set exists and names a
		// bundle.
		if (this.AdventureSet != null && !string.IsNullOrEmpty(this.AdventureSet.assetBundle))
		{
			BingoPop.Get().m_assetController.DownloadAssetBundle(this.AdventureSet.assetBundle);
		}
	}

	public RewardGroup GetRewardGroupForLevel(int level)
	{
		string rewardGroupReference = this.LevelSet.GetRewardGroupReference(level);
		return this.m_rewardGroups.GetRewardGroup(rewardGroupReference);
	}

	public int GetAdventureCost(string petRef)
	{
		RDPetAdventure adventureForPet = this.GetAdventureForPet(petRef);
		return this.GetAdventureCost(adventureForPet);
	}

	public int GetAdventureCost(RDPetAdventure adventure)
	{
		if (adventure != null)
		{
			// Example: a base cost of 25 with a multiplier of 1.1 gives 27.5, rounded up to 28. A
			// null adventure returns -1.
			return Mathf.CeilToInt((float)adventure.cost * this.AdventureSet.costMultiplier);
		}
		return -1;
	}

	public RDPetAdventure GetAdventure(string reference)
	{
		return BingoPop.Get().dataStoreController.Data.M30_PetAdventures.Get(reference);
	}

	public RDPetAdventure GetAdventureForPet(string reference)
	{
		// Assumes the pet is in the catalogue. Its adventure reference picks the adventure.
		RDPetItem pet = this.GetPet(reference);
		return this.GetAdventure(pet.adventureReference);
	}

	public RDPetItem GetPet(string reference)
	{
		return BingoPop.Get().Catalogs.GetPetItem(reference);
	}

	/// <summary>
	/// True when any slot unlocks at exactly this level. Several slots can share a level, but this
	/// gives a yes or no, not a count.
	/// </summary>
	public bool LevelUnlocksSlot(int level)
	{
		for (int i = 0; i < this.AdventureSet.slotUnlockLevels.Count; i++)
		{
			if (this.AdventureSet.slotUnlockLevels[i] == level)
			{
				return true;
			}
		}
		return false;
	}

	public int GetUnlockLevelForSlot(int slotNumber)
	{
		return this.AdventureSet.slotUnlockLevels[slotNumber];
	}

	/// <summary>
	/// A slot stays locked while XP is below the XP required for that slot's unlock level.
	/// </summary>
	public bool IsSlotLocked(int slotNumber, int currentXP)
	{
		int level = this.AdventureSet.slotUnlockLevels[slotNumber];
		int xPForLevel = this.LevelSet.GetXPForLevel(level);
		return currentXP < xPForLevel;
	}

	public int GetNumberOfOwnedPets()
	{
		List<RDPetItem> allPetItems = BingoPop.Get().Catalogs.GetAllPetItems();
		int count = 0;
		foreach (RDPetItem current in allPetItems)
		{
			if (BingoPop.Get().Inventory.QuantityOfItem(current.reference) > 0)
			{
				count++;
			}
		}
		return count;
	}

	public void OnPetAdventureStart(string petReference)
	{
		Dictionary<string, object> logData = new Dictionary<string, object>();
		logData.Add("pet_reference", petReference);
		BingoPop.Get().analytics.SendLegacyLog(GameLogType.Pets, "pet_sent_out", logData);
		BingoPop.Get().scoreboardEventBusController.DispatchEvent(BPScoreboardEvents.EventType.SendPetOnAdventure, 1);
	}

	/// <summary>
	/// The speed-up flag adds a buyout log. The scoreboard gets the snacks spent either way.
	/// </summary>
	public void OnPetSnacksSpent(string petReference, int amountSpent, bool speedUp = false)
	{
		if (speedUp)
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			logData.Add("pet_reference", petReference);
			BingoPop.Get().analytics.SendLegacyLog(GameLogType.Pets, "slot_speed_up", logData);
		}
		BingoPop.Get().scoreboardEventBusController.DispatchEvent(BPScoreboardEvents.EventType.UsePetSnacks, amountSpent);
	}
}
