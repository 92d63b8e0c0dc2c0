/*
 * Manages the gacha boxes held in the casual data store. OnDataUpdated caches the box depot that
 * Get, GetActiveGachas and IsGachaActive read, so it must run before them. Get builds a new
 * GachaBox with its event schedule on every call. PurchaseGachaBox rolls a pull and, when a
 * transaction is requested, merges the rewards and the ticket cost into one set of inventory
 * deltas applied in a single call. GetGachaContent reports reward odds, optionally as percentages.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.GachaBox
{
	public class GachaBoxes : DepotController
	{
		protected const string GachaTransactionEventName = "gacha_box";
		protected const string GachaTransactionSourceSink = "gacha_box";

		protected DepotEntity<RDGachaBox> m_gachaBoxDepot;

		protected CasualGame m_game;
		protected EventSchedules m_schedules;

		public GachaBoxes(CasualGame game, DataStoreController dataController, EventSchedules schedules) : base(dataController)
		{
			m_game = game;
			m_schedules = schedules;
		}

		public override void OnDataUpdated()
		{
			base.OnDataUpdated();

			CasualDataStoreModel _casualModel = m_dataStoreController.GetBaseStoreData() as CasualDataStoreModel;
			m_gachaBoxDepot = _casualModel.GachaBoxes;
		}

		public virtual GachaBox Get(string reference)
		{
			RDGachaBox gacha = m_gachaBoxDepot.Get(reference);

			if (gacha == null)
			{
				return null;
			}

			var schedule = m_schedules.Get(gacha.eventSchedule);

			return new GachaBox(gacha, schedule); 
		}

		/// <summary>
		///  All the gachas whose start and end dates are within current time, including all-time gachas
		/// </summary>
		public List<GachaBox> GetActiveGachas()
		{
			List<GachaBox> activeGachas = new List<GachaBox>();
			foreach(RDGachaBox gachaData in m_gachaBoxDepot.GetDocuments())
			{
				if (IsGachaActive(gachaData.reference))
				{
					// Get runs again here, so each active box is built once for the check and once
					// more for the list.
					activeGachas.Add(Get(gachaData.reference));
				}
			}
			return activeGachas;
		}

		public bool IsGachaActive(string reference)
		{
			var currentTime = m_game.GetCurrentTime();

			var gacha = Get(reference);

			if (gacha == null)
			{
				return false;
			}
			// allTime returns true before any schedule is read. Otherwise both bounds are strict,
			// so a box is inactive at exactly its start or end time.
			return gacha.allTime || (gacha.StartTime() < currentTime && currentTime < gacha.EndTime());
		}

		public bool CanPurchaseGacha(GachaBox gachaBox)
		{
			return gachaBox.CanPurchase(m_game.m_inventory);
		}

		//Make gacha box purchase with transaction
		public virtual List<GachaRollResult> PurchaseGachaBox(GachaBox gachaBox, bool transaction = false)
		{
			// The pull is rolled before the ticket check; if the check fails, the rolls are
			// dropped and an empty list is returned. With transaction false nothing is charged or
			// granted here, and the rolls go back to the caller.
			List<GachaRollResult> Rolls = gachaBox.MakeGachaPull(m_game.m_inventory, m_game.m_rewardGroups);

			if (transaction)
			{
				if (!CanPurchaseGacha(gachaBox))
				{
					UnityEngine.Debug.LogWarning("GachaBoxes: Attempting to purchase gacha without enough tickets");
					return new List<GachaRollResult>();
				}

				Dictionary<string, int> deltas = GachaResultsToDeltas(Rolls);
				
				// The ticket cost is merged into the reward deltas so one transaction covers both:
				// if a pull awards 2 of the ticket item and costs 5, the ticket delta is -3.
				if (deltas.ContainsKey(gachaBox.ticketItem) )
				{
					deltas[gachaBox.ticketItem] -= gachaBox.ticketCost;
				}
				else
				{
					deltas.Add(gachaBox.ticketItem, -gachaBox.ticketCost);
				}

				ProcessGachaTransaction(deltas, gachaBox.reference);
			}
			return Rolls;
		}

		//Get possible rewards with their weights in prob(%)
		public List<GachaMember> GetGachaContent(GachaBox gachaBox, bool normalize = false)
		{
			List<GachaMember> gachaContent = gachaBox.GetPossibleRewards(m_game.m_rewardGroups);
			if (normalize)
			{
				NormalizeWeights(gachaContent);
			}

			return gachaContent;
		}

		public virtual Dictionary<string, int> GachaResultsToDeltas(List<GachaRollResult> results)
		{
			Dictionary<string, int> deltas = new Dictionary<string, int>();
			for (int i = 0; i < results.Count; i++)
			{
				GachaRollResult rollResult = results[i];
				// Uses rewards rather than original, so duplicates count as their alternates.
				// Quantities of the same item are summed across rolls.
				for (int j = 0; j < rollResult.rewards.Count; j++)
				{
					if (deltas.ContainsKey(rollResult.rewards[j].ItemName))
					{
						deltas[rollResult.rewards[j].ItemName] += rollResult.rewards[j].GetQuantity();
					}
					else
					{
						deltas.Add(rollResult.rewards[j].ItemName, rollResult.rewards[j].GetQuantity());
					}
				}
			}
			return deltas;
		}

		protected virtual void ProcessGachaTransaction(Dictionary<string, int> transactionDeltas, string sourceSink)
		{

			m_game.m_inventory.Transaction(transactionDeltas, GachaTransactionEventName, sourceSink);
		}

		//Normalize weights to make them add to 100% probability
		public void NormalizeWeights(List<GachaMember> gachaMembers)
		{
			float totalWeight = 0;
			for (int i = 0; i < gachaMembers.Count; i++)
			{
				totalWeight += gachaMembers[i].weight;
			}

			// Scales every weight so they all sum to 100: weights 1 and 3 become 25 and 75.
			float invTotalWeight = 100.0f / totalWeight;

			for (int i = 0; i < gachaMembers.Count; i++)
			{
				gachaMembers[i].SetWeight(gachaMembers[i].weight * invTotalWeight);
			}
		}
	}
}
