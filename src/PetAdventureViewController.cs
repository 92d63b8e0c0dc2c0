/*
 * Builds and runs the pet adventure screen. It creates one slot view per configured slot,
 * refreshes the countdowns of running adventures once a second, and handles the slot callbacks for
 * buyout, collection and pet selection. It also tracks the pets level: the XP bar reports a
 * level-up, the rewards for every level gained are gathered into one reward screen, and any slot
 * unlocks are shown afterwards. Setup must run before Update, because Update reads the slot list
 * it creates.
 */
using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Velrilix.Library.Animation;
using Velrilix.Library.Inventory;

public class PetAdventureViewController : MonoBehaviour
{
	public GameObject adventureSlotPrefab;

	public GameObject slotContainer;

	public Image levelUpRewardIcon;

	public PetXPProgressBar xpBar;

	public BPText xpToast;

	private List<PetAdventureSlotView> slots;

	private float timeToNextUpdate;

	private PetAdventureSceneController sceneController;

	private PetAdventureController adventureController;

	private PetDataController dataController;

	/// <summary>
	/// The level last rewarded. ShowLevelUpView compares new levels against it to find which
	/// levels' rewards to grant.
	/// </summary>
	private int currentLevel;

	private string selectionWindowPrefab = "Prefabs/Pets/PetSelectionWindow";

	public void Setup(PetAdventureSceneController sceneController, PetDataController dataController, PetAdventureController adventureController)
	{
		this.sceneController = sceneController;
		this.dataController = dataController;
		this.adventureController = adventureController;
		// The XP bar gets OnLevelUp as its callback, so any XP change that crosses a level leads
		// to the reward flow.
		this.xpBar.Setup(this.dataController.LevelSet, new Action<int>(this.OnLevelUp));
		this.currentLevel = this.dataController.LevelSet.GetLevelForXP(BingoPop.Get().Inventory.QuantityOfItem("pet_xp"));
		this.UpdateNextRewardIcon(this.currentLevel + 1);
		this.slots = new List<PetAdventureSlotView>();
		this.BuildSlots();
		if (this.sceneController.isFirstVisit)
		{
			this.ShowHelpView();
		}
	}

	private void BuildSlots()
	{
		// Builds one slot per entry in the configured unlock levels, numbered 0 upward in that
		// order.
		int count = this.dataController.AdventureSet.slotUnlockLevels.Count;
		for (int i = 0; i < count; i++)
		{
			GameObject slotObject = UnityEngine.Object.Instantiate<GameObject>(this.adventureSlotPrefab);
			slotObject.transform.SetParent(this.slotContainer.transform, false);
			PetAdventureSlotView slotView = slotObject.GetComponent<PetAdventureSlotView>();
			if (slotView == null)
			{
				// If the prefab has no slot view, building stops and the method returns before the
				// slot states and timers are refreshed.
				return;
			}
			this.slots.Add(slotView);
			slotView.Setup(this.sceneController, i, new Action<int, int>(this.OnSlotBuyout), new Action<int>(this.OnSlotCollect), new Action<int>(this.OnSlotPetSelect));
			string lockedMessage = "Unlocks at\nPets Level " + this.dataController.GetUnlockLevelForSlot(i);
			slotView.SetLockedMessage(lockedMessage);
		}
		this.UpdateSlotStates();
		this.UpdateSlotTimers();
	}

	private void Update()
	{
		// The countdown starts at zero, so the first frame refreshes at once, then once every
		// second after that.
		this.timeToNextUpdate -= Time.deltaTime;
		if (this.timeToNextUpdate <= 0f)
		{
			this.timeToNextUpdate = 1f;
			this.UpdateSlotTimers();
		}
	}

	private void UpdateSlotTimers()
	{
		int count = this.slots.Count;
		for (int i = 0; i < count; i++)
		{
			PetAdventureSlotView petAdventureSlotView = this.slots[i];
			if (petAdventureSlotView.IsInUse())
			{
				petAdventureSlotView.UpdateAdventureTimer();
				petAdventureSlotView.UpdateBuyoutCost(this.adventureController.GetBuyoutCost(i));
			}
		}
	}

	private void UpdateSlotStates()
	{
		int count = this.slots.Count;
		for (int i = 0; i < count; i++)
		{
			PetAdventureSlotView petAdventureSlotView = this.slots[i];
			int currentXP = BingoPop.Get().Inventory.QuantityOfItem("pet_xp");
			// Locking is applied before the pet is assigned. A locked slot ignores AssignPet
			// because that call only acts while the slot is Available.
			petAdventureSlotView.SetLocked(this.dataController.IsSlotLocked(i, currentXP));
			RDPetItem petDataForSlot = this.adventureController.GetPetDataForSlot(i);
			if (petDataForSlot != null)
			{
				string reference = petDataForSlot.reference;
				petAdventureSlotView.AssignPet(this.adventureController.GetInventoryPet(reference), petDataForSlot);
				petAdventureSlotView.UpdateBuyoutCost(this.adventureController.GetBuyoutCost(i));
			}
		}
	}

	private void UpdateNextRewardIcon(int nextLevel)
	{
		if (this.levelUpRewardIcon == null)
		{
			return;
		}
		RewardGroup rewardGroupForLevel = this.dataController.GetRewardGroupForLevel(nextLevel);
		// Shows the first reward of the next level's group. When the inventory helper has no
		// sprite for it, the pet catalogue's detail icon is used. The sprite loads asynchronously
		// and is set only if the load succeeds.
		Reward reward = rewardGroupForLevel.GetRewards(BingoPop.Get().Inventory)[0];
		string spritePath = InventoryHelper.GetInventoryItemSpritePath(reward.ItemName, false);
		if (string.IsNullOrEmpty(spritePath))
		{
			RDPetItem petItem = BingoPop.Get().Catalogs.GetPetItem(reward.ItemName);
			if (petItem != null)
			{
				spritePath = petItem.detailIcon;
			}
		}
		if (!string.IsNullOrEmpty(spritePath))
		{
			BingoPop.Get().Resources.LoadSprite(spritePath, delegate(bool success, Sprite sprite)
			{
				if (success && sprite != null)
				{
					this.levelUpRewardIcon.sprite = sprite;
				}
			}, false);
		}
	}

	public void ShowHelpView()
	{
		string url = BingoPop.Get().gameSettings.GetString("pets_adventure_alert_url");
		if (string.IsNullOrEmpty(url))
		{
			return;
		}
		URLWindowController urlWindowController = WindowController.InstantiateWindowController(URLWindowController.prefab, -1, WindowView.WindowTheme.Unset) as URLWindowController;
		urlWindowController.Setup(url);
		urlWindowController.Show();
	}

	private void OnLevelUp(int newLevel)
	{
		this.ShowLevelUpView(newLevel);
		this.UpdateNextRewardIcon(newLevel + 1);
		this.xpBar.UpdateXP();
	}

	private void ShowLevelUpView(int newLevel)
	{
		// Example: going from level 3 to 5 adds up the rewards of levels 4 and 5. An item given at
		// both levels gets one entry with the summed quantity, and each level that unlocks a slot
		// adds one to the count.
		int levelsGained = newLevel - this.currentLevel;
		Dictionary<string, int> petTransaction = new Dictionary<string, int>();
		int slotsUnlocked = 0;
		for (int i = 1; i <= levelsGained; i++)
		{
			RewardGroup rewardGroupForLevel = this.dataController.GetRewardGroupForLevel(this.currentLevel + i);
			foreach (Reward current in rewardGroupForLevel.GetRewards(BingoPop.Get().Inventory))
			{
				if (petTransaction.ContainsKey(current.ItemName))
				{
					petTransaction[current.ItemName] += current.GetQuantity();
				}
				else
				{
					petTransaction.Add(current.ItemName, current.GetQuantity());
				}
			}
			if (this.dataController.LevelUnlocksSlot(this.currentLevel + i))
			{
				slotsUnlocked++;
			}
		}
		List<RewardScreenView.RewardItem> rewardItems = new List<RewardScreenView.RewardItem>();
		foreach (string key in petTransaction.Keys)
		{
			int quantity = petTransaction[key];
			string spritePath = InventoryHelper.GetInventoryItemSpritePath(key, false);
			string itemName = InventoryHelper.GetInventoryItemName(key, quantity);
			// Pets have no inventory-helper sprite, so their icon and display name come from the
			// pet catalogue.
			if (string.IsNullOrEmpty(spritePath))
			{
				RDPetItem petItem = BingoPop.Get().Catalogs.GetPetItem(key);
				if (petItem != null)
				{
					spritePath = petItem.detailIcon;
					itemName = petItem.display_name;
				}
			}
			rewardItems.Add(new RewardScreenView.RewardItem(spritePath, quantity, itemName, key));
		}
		RewardScreenView rewardScreenView = RewardScreenView.InstantiateWindowView(rewardItems, RewardScreenView.ScreenType.PetsLevelUp);
		rewardScreenView.Setup(delegate
		{
			// The rewards are granted only when the player confirms the screen, and the
			// slot-unlock screen is shown after that.
			BingoPop.Get().Inventory.Transaction(petTransaction, "pet_adventure", "level_up");
			BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnSpinnerPrizeCollect, -1, SoundCategory.SFX);
			if (slotsUnlocked > 0)
			{
				this.ShowSlotUnlockView(slotsUnlocked);
			}
		});
		rewardScreenView.Show(0.5f);
		// The current level moves on at once, not when the screen is confirmed, so a later
		// level-up counts only the levels beyond this one.
		this.currentLevel = newLevel;
	}

	private void ShowSlotUnlockView(int slotsUnlocked)
	{
		if (slotsUnlocked <= 0)
		{
			return;
		}
		List<RewardScreenView.RewardItem> rewards = new List<RewardScreenView.RewardItem>
		{
			new RewardScreenView.RewardItem("Resources/Sprites/Icons/iconUnlock.png", slotsUnlocked, (slotsUnlocked != 1) ? "Pet Slots" : "Pet Slot", string.Empty)
		};
		RewardScreenView rewardScreenView = RewardScreenView.InstantiateWindowView(rewards, RewardScreenView.ScreenType.PetsUnlock);
		// Refreshing the slot states when this screen closes moves newly unlocked slots out of the
		// locked state.
		rewardScreenView.Setup(new Action(this.UpdateSlotStates));
		rewardScreenView.Show(0.5f);
	}

	public void OnSlotBuyout(int slotNumber, int buyoutCost)
	{
		// The slot's view has already taken the snacks and moved to Collect. This sets the pet's
		// return time to now and logs the speed-up.
		this.adventureController.EndAdventure(slotNumber, BingoPop.Get().m_time.UtcNow());
		RDPetItem petDataForSlot = this.adventureController.GetPetDataForSlot(slotNumber);
		this.dataController.OnPetSnacksSpent(petDataForSlot.reference, buyoutCost, true);
	}

	public void OnSlotCollect(int slotNumber)
	{
		// The adventure must be read first: ClearSlot at the end unlinks the pet from this slot,
		// and lookups by slot number then return null.
		RDPetAdventure adventureForSlot = this.adventureController.GetAdventureForSlot(slotNumber);
		RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(adventureForSlot.rewardGroupName);
		if (rewardGroup != null)
		{
			foreach (Reward current in rewardGroup.GetRewards(BingoPop.Get().Inventory))
			{
				// Each reward is credited from the slot's screen position.
				BingoPop.Get().rewardWalletController.CreditToRewardWallet(current.ItemName, current.GetQuantity(), this.slots[slotNumber].transform.position, "pet_adventure", "adventure_collect", null);
			}
		}
		BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnSpinnerPrizeCollect, -1, SoundCategory.SFX);
		// The XP granted equals the adventure's snack cost, multiplier included.
		int adventureCost = this.dataController.GetAdventureCost(adventureForSlot);
		Dictionary<string, int> xpGrant = new Dictionary<string, int>();
		xpGrant.Add("pet_xp", adventureCost);
		BingoPop.Get().Inventory.Transaction(xpGrant, "pet_adventure", "adventure_xp");
		this.xpToast.SetText("+" + adventureCost + " Pet XP", true, false);
		Vector3 position = this.slots[slotNumber].transform.position;
		this.xpToast.GetRectTransform().position = position;
		AnimationExtensions.AnimateRewardText(VelrilixAnim.Get(), this.xpToast.transform.localPosition, this.xpToast, Color.blue, 0, 1f, null);
		// Refreshing the XP bar after the grant can fire OnLevelUp and start the level-up reward
		// flow.
		this.xpBar.UpdateXP();
		this.adventureController.ClearSlot(slotNumber);
	}

	public void OnSlotPetSelect(int slotNumber)
	{
		PetSelectionWindow petSelectionWindow = (PetSelectionWindow)WindowController.InstantiateWindowController(this.selectionWindowPrefab, -1, WindowView.WindowTheme.Default);
		// The slots are refreshed as soon as the selection window starts hiding, so a newly sent
		// pet appears in its slot.
		petSelectionWindow.OnHideStarted_Event.AddListener(new UnityEngine.Events.UnityAction(this.UpdateSlotStates));
		petSelectionWindow.SetupViewForSlot(slotNumber, this.sceneController, this.dataController, this.adventureController);
		petSelectionWindow.Show();
	}
}
