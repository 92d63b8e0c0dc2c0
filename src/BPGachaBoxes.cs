/*
 * Overrides gacha purchases so that the first pull of box_common, box_rare or box_epic can grant a
 * fixed reward set instead of a normal roll. ShouldRigBox allows this only while the
 * gacha_rigged_pulls inventory count is below 3 and the box has no PlayerPrefs "pulled_" flag.
 * GetRiggedGachaResults sets that flag, builds one result per reward and charges the box through
 * ProcessGachaTransaction. That override runs the base processing first and then reports collected
 * pets to the scoreboard event controller.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.GachaBox;
using Velrilix.Library.ReferenceData;
using UnityEngine;

public class BPGachaBoxes : GachaBoxes
{
	protected const string RiggedGachaTransactionEventName = "gacha_scene";

	protected const string RiggedGachaTransactionSourceSink = "rigged_pull";

	public BPGachaBoxes(CasualGame game, DataStoreController dataController, EventSchedules schedules)
		: base(game, dataController, schedules)
	{
	}

	public override List<GachaRollResult> PurchaseGachaBox(GachaBox gachaBox, bool transaction = true)
	{
		// A purchase that fails this check returns an empty list and sets no PlayerPrefs flag.
		if (!CanPurchaseGacha(gachaBox))
		{
			return new List<GachaRollResult>();
		}
		List<GachaRollResult> results;
		if (ShouldRigBox(gachaBox.reference))
		{
			results = GetRiggedGachaResults(gachaBox, transaction);
		}
		else
		{
			results = base.PurchaseGachaBox(gachaBox, transaction);
		}
		return results;
	}

	public List<GachaRollResult> GetRiggedGachaResults(GachaBox gacha, bool transaction = true)
	{
		// The flag is set before the owned-pet checks, so a box that falls back to a normal roll
		// still counts as pulled and is never chosen by ShouldRigBox again.
		PlayerPrefs.SetInt("pulled_" + gacha.reference, 1);
		Dictionary<string, int> deltas = new Dictionary<string, int>();
		switch (gacha.reference)
		{
		case "box_common":
			// If the featured pet is already owned, a normal roll is used instead; on this path
			// the gacha_rigged_pulls counter is not incremented.
			if (BingoPop.Get().Inventory.QuantityOfItem("rabbit_6") > 0)
			{
				return base.PurchaseGachaBox(gacha, transaction);
			}
			deltas.Add("tokens", 3);
			deltas.Add("rabbit_6", 1);
			deltas.Add("cash", 300);
			break;
		case "box_rare":
			if (BingoPop.Get().Inventory.QuantityOfItem("owl_7") > 0)
			{
				return base.PurchaseGachaBox(gacha, transaction);
			}
			deltas.Add("tokens", 20);
			deltas.Add("owl_7", 1);
			deltas.Add("cash", 2000);
			break;
		case "box_epic":
			if (BingoPop.Get().Inventory.QuantityOfItem("baby_owl_6") > 0)
			{
				return base.PurchaseGachaBox(gacha, transaction);
			}
			deltas.Add("tokens", 50);
			deltas.Add("baby_owl_6", 1);
			deltas.Add("cash", 5000);
			break;
		}
		// Each delta becomes its own single-reward result; for example, box_common yields three
		// results: tokens 3, rabbit_6 1 and cash 300. For any other reference the switch adds
		// nothing, so the list is empty.
		List<GachaRollResult> results = new List<GachaRollResult>();
		foreach (KeyValuePair<string, int> reward in deltas)
		{
			GachaRollResult result = new GachaRollResult
			{
				rewards = new List<Reward>
				{
					new Reward(reward.Key, reward.Value, reward.Value, 1, 1, 1f)
				}
			};
			result.original = result.rewards;
			result.isDuplicate = false;
			results.Add(result);
		}
		// The ticket cost and the counter are added only after the results are built, so they are
		// charged but never shown as rewards.
		deltas.Add(gacha.ticketItem, -gacha.ticketCost);
		deltas.Add("gacha_rigged_pulls", 1);
		// The source sink is the box reference with "_rigged_pull" appended, for example
		// "box_rare_rigged_pull".
		ProcessGachaTransaction(deltas, gacha.reference + "_rigged_pull");
		return results;
	}

	protected override void ProcessGachaTransaction(Dictionary<string, int> transactionDeltas, string sourceSink)
	{
		base.ProcessGachaTransaction(transactionDeltas, sourceSink);
		// Runs after base processing and receives the full delta set, including any ticket-cost
		// entry.
		UpdatePetsCollectedGoal(transactionDeltas);
	}

	private bool ShouldRigBox(string boxRef)
	{
		if (boxRef != "box_common" && boxRef != "box_rare" && boxRef != "box_epic")
		{
			return false;
		}
		// Once three rigged pulls have been recorded in the inventory, every box rolls normally.
		if (BingoPop.Get().Inventory.QuantityOfItem("gacha_rigged_pulls") >= 3)
		{
			return false;
		}
		if (PlayerPrefs.GetInt("pulled_" + boxRef, 0) > 0)
		{
			return false;
		}
		return true;
	}

	private void UpdatePetsCollectedGoal(Dictionary<string, int> gachaResultDeltas)
	{
		int petsCollected = 0;
		ScoreboardEventBusController scoreboardEventController = CasualGame.Get().m_scoreboardEventController;
		// Sums the delta values of keys that resolve to a pet. For example, a delta set of
		// {rabbit_6: 1, cash: 300} counts 1 only if rabbit_6 is a pet.
		foreach (KeyValuePair<string, int> gachaResultDelta in gachaResultDeltas)
		{
			RDPetItem pet = BingoPop.Get().petDataController.GetPet(gachaResultDelta.Key);
			if (pet != null)
			{
				petsCollected += gachaResultDelta.Value;
			}
		}
		// Nothing is dispatched when no controller exists or when the pet sum is zero or negative.
		if (scoreboardEventController != null && petsCollected > 0)
		{
			scoreboardEventController.DispatchEvent(25, petsCollected);
		}
	}
}
