/*
 * Shows one adventure slot in one of four states: locked, free for a pet, pet away on an
 * adventure, or prize ready to collect. SetState is the single place that switches the visible
 * groups and the frame colour. The owning controller fills the slot through Setup, SetLocked,
 * AssignPet and UpdateBuyoutCost, and the slot's buttons report back through the callbacks given
 * in Setup, keyed by slot number.
 */
using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PetAdventureSlotView : PetDetailsView
{
	public enum State
	{
		Locked,
		Available,
		Adventure,
		Collect
	}

	public GameObject slotAvailableGroup;

	public GameObject slotUnavailableGroup;

	public GameObject adventureInProgressGroup;

	public GameObject adventureCompleteGroup;

	public GameObject lockedGroup;

	public BPText countdownText;

	public BPText lockedText;

	public Text buyoutCostText;

	public Color lockedFrameColour;

	public Color availableFrameColour;

	private Action<int, int> buyoutActionCallback;

	private Action<int> prizeCollectCallback;

	private Action<int> petSelectCallback;

	private PetAdventureSlotView.State state;

	private int slotNumber;

	private int buyoutCost;

	public void Setup(PetAdventureSceneController sceneController, int slotNumber, Action<int, int> onBuyout = null, Action<int> onPrizeCollect = null, Action<int> onPetSelect = null)
	{
		this.sceneController = sceneController;
		this.slotNumber = slotNumber;
		this.buyoutActionCallback = onBuyout;
		this.prizeCollectCallback = onPrizeCollect;
		this.petSelectCallback = onPetSelect;
	}

	public void SetLockedMessage(string message)
	{
		this.lockedText.SetText(message, true, false);
	}

	/// <summary>
	/// A pet is accepted only while the slot is Available, so a locked or busy slot ignores it. A
	/// null pet or null data leaves the slot Available.
	/// </summary>
	public override void AssignPet(PetItem petItem, RDPetItem petData)
	{
		if (this.state != PetAdventureSlotView.State.Available)
		{
			return;
		}
		if (petItem == null || petData == null)
		{
			this.SetState(PetAdventureSlotView.State.Available);
			return;
		}
		base.AssignPet(petItem, petData);
		// After the pet is assigned, the remaining time decides between Adventure and Collect.
		this.UpdateAdventureTimer();
	}

	/// <summary>
	/// Locked and Available slots use fixed frame colours. Busy slots keep the colour the base view
	/// gives for the pet.
	/// </summary>
	protected override void UpdateRarityColour()
	{
		if (this.state == PetAdventureSlotView.State.Locked)
		{
			base.SetRarityColour(this.lockedFrameColour);
		}
		else if (this.state == PetAdventureSlotView.State.Available)
		{
			base.SetRarityColour(this.availableFrameColour);
		}
		else
		{
			base.UpdateRarityColour();
		}
	}

	public void UpdateBuyoutCost(int buyoutCost)
	{
		this.buyoutCost = buyoutCost;
		this.buyoutCostText.text = buyoutCost.ToString();
	}

	/// <summary>
	/// Uses the assigned pet, so it needs a pet from AssignPet first. Any time left keeps the slot
	/// in Adventure. Zero or negative time moves it to Collect.
	/// </summary>
	public void UpdateAdventureTimer()
	{
		DateTime dateTime = BingoPop.Get().m_time.UtcNow();
		TimeSpan adventureTimeRemaining = this.petItem.GetAdventureTimeRemaining(dateTime);
		string timeRemainingText = BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString(adventureTimeRemaining);
		this.countdownText.SetText(timeRemainingText, true, false);
		if (adventureTimeRemaining.TotalSeconds > 0.0)
		{
			this.SetState(PetAdventureSlotView.State.Adventure);
		}
		else
		{
			this.SetState(PetAdventureSlotView.State.Collect);
		}
	}

	private void SetState(PetAdventureSlotView.State newState)
	{
		this.state = newState;
		// Only one of the available and locked groups is ever shown. The unavailable group shows
		// with either the in-progress group or the complete group, covering both Adventure and
		// Collect.
		this.slotAvailableGroup.SetActive(this.state == PetAdventureSlotView.State.Available && this.state != PetAdventureSlotView.State.Locked);
		this.slotUnavailableGroup.SetActive(this.state != PetAdventureSlotView.State.Available && this.state != PetAdventureSlotView.State.Locked);
		this.adventureInProgressGroup.SetActive(this.state == PetAdventureSlotView.State.Adventure && this.state != PetAdventureSlotView.State.Locked);
		this.adventureCompleteGroup.SetActive(this.state == PetAdventureSlotView.State.Collect && this.state != PetAdventureSlotView.State.Locked);
		this.lockedGroup.SetActive(this.state == PetAdventureSlotView.State.Locked);
		this.UpdateRarityColour();
	}

	public void OnBuyout()
	{
		int snacks = BingoPop.Get().Inventory.QuantityOfItem("pet_snacks");
		// Uses the cost last passed to UpdateBuyoutCost. If the player cannot pay, an alert opens
		// and nothing changes.
		if (snacks < this.buyoutCost)
		{
			this.sceneController.ShowInsufficientSnacksAlert();
			return;
		}
		BingoPop.Get().Inventory.Transaction(new Dictionary<string, int>
		{
			{
				"pet_snacks",
				-this.buyoutCost
			}
		}, "pet_adventure", "adventure_buyout");
		// The snacks are taken and the view moves to Collect before the callback runs. The
		// callback then updates the pet's return time in the data.
		this.SetState(PetAdventureSlotView.State.Collect);
		if (this.buyoutActionCallback != null)
		{
			this.buyoutActionCallback(this.slotNumber, this.buyoutCost);
		}
	}

	public void OnCollectPrize()
	{
		if (this.prizeCollectCallback != null)
		{
			// The callback runs first and pays out the prize. Only then is the slot shown as free.
			this.prizeCollectCallback(this.slotNumber);
		}
		this.SetState(PetAdventureSlotView.State.Available);
	}

	public void OnShowPetSelectionView()
	{
		if (this.petSelectCallback != null)
		{
			this.petSelectCallback(this.slotNumber);
		}
	}

	public void SetLocked(bool locked)
	{
		if (locked)
		{
			this.SetState(PetAdventureSlotView.State.Locked);
		}
		else
		{
			this.SetState(PetAdventureSlotView.State.Available);
		}
	}

	/// <summary>
	/// Only slots on an adventure count as in use, so the controller refreshes the countdown and
	/// buyout cost just for these.
	/// </summary>
	public bool IsInUse()
	{
		return this.state == PetAdventureSlotView.State.Adventure;
	}
}
