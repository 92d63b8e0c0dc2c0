/*
 * Builds a lookup of powerup-card slot machine definitions from a JSON list and returns one
 * machine by name. ProcessJSON sends each list entry through ParsePowerupCardSlotMachine, which
 * reads three nested levels. A machine holds an ordered list of cost levels, each cost level holds
 * reels keyed by reel index, and each reel maps a powerup card name to an integer probability.
 * GenerateEmptyData yields an empty store, so lookups return null until a response has been
 * processed.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using System;

namespace Bingo.Deprecated
{
	[Obsolete]
	public class NDPowerupCardSlotMachineDataStore : NetworkDataStore
	{
		public Dictionary<string, PowerupCardSlotMachineData>  slotMachines = new Dictionary<string, PowerupCardSlotMachineData>();
	}

	[Obsolete]
	public class NDPowerupCardSlotMachines : BPNetworkData
	{
	    // Public Constructor
		public NDPowerupCardSlotMachines() 
		{
		}

		public override string GetDataName()
		{
			return "nd_powerup_card_slot_machines";
		}
		
		/// <summary>
		/// Gets the slot machine data by reference.
		/// </summary>
		/// <returns>The slot machine data by reference.</returns>
		/// <param name="slotRef">Slot reference.</param>
		public PowerupCardSlotMachineData GetSlotMachineDataByRef(string slotRef)
		{
			NDPowerupCardSlotMachineDataStore store = GetActiveData() as NDPowerupCardSlotMachineDataStore;
			// A name that is not found logs a warning and returns null, so callers have to handle
			// null.
			if(store.slotMachines.ContainsKey(slotRef))
			{
				return store.slotMachines[slotRef];
			}
			else
			{
				Debug.LogWarning("PowerupCardSlotMachineController::GetSlotMachineDataByRef: Couldn't find slot machine with name = " + slotRef);
			}
			return null;
		}

		protected override bool ValidateResponse(ref object response)
		{
			// Only the top-level list shape is checked here. The nested fields are indexed
			// directly during parsing.
			List<object> list = response as List<object>;
			if(list == null)
			{
				return false;
			}
			
			return true;
		}
		
		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			// Create the data store
			newDataStore = new NDPowerupCardSlotMachineDataStore();
			NDPowerupCardSlotMachineDataStore store = newDataStore as NDPowerupCardSlotMachineDataStore;
			
			// Process it
			List<object> convertedResponse = response as List<object>;
			foreach (object machineDataObj in convertedResponse) 
			{
				// Downcast
				var machineData = machineDataObj as Dictionary<string, object>;
				
				// Get data
				var slotData = ParsePowerupCardSlotMachine(machineData);
				if (slotData != null) 
				{
					// Insert
					if (store.slotMachines.ContainsKey(slotData.name)) 
					{
						store.slotMachines.Remove(slotData.name);
					}
					store.slotMachines.Add(slotData.name, slotData);
				}
			}
			return true;
		}
		
		protected override NetworkDataStore GenerateEmptyData()
		{
			return new NDPowerupCardSlotMachineDataStore();
		}
		
		private PowerupCardSlotMachineData ParsePowerupCardSlotMachine(Dictionary<string, object> machineJson)
		{
			PowerupCardSlotMachineData machineData = new PowerupCardSlotMachineData();

			// A machine without both name and cost_levels is dropped (null is returned). Inside a
			// cost level, however, every key is required, and a missing one throws
			// KeyNotFoundException.
			if (machineJson.ContainsKeyAndValueNotNull("name") && machineJson.ContainsKeyAndValueNotNull("cost_levels")) 
			{
				machineData.name = machineJson["name"].ToString();
				List<object> costLevelsArr = (List<object>)machineJson["cost_levels"];
				foreach (object costObj in costLevelsArr) 
				{
					PowerupCardSlotCostData costLevel = new PowerupCardSlotCostData();
					Dictionary<string, object> costJson = (Dictionary<string, object>)costObj;
					costLevel.costType = costJson["cost_type"].ToString();
					// Convert.ToSingle and Convert.ToInt32 accept whichever numeric type the JSON
					// parser produced, such as long or double.
					costLevel.baseCost = Convert.ToSingle(costJson["base_cost"]);
					costLevel.cardMultiplier = Convert.ToSingle(costJson["card_multiplier"]);
					costLevel.minCost = Convert.ToInt32(costJson["min_cost"]);
					List<object> reelsArr = (List<object>)costJson["reels"];
					foreach (object reelObj in reelsArr) 
					{
						PowerupCardSlotReelData reelData = new PowerupCardSlotReelData();
						Dictionary<string, object> reelJson = (Dictionary<string, object>)reelObj;
						reelData.reelIndex = Convert.ToInt32(reelJson["reel_index"]);
						List<object> cardsArr = (List<object>)reelJson["powerup_cards"];
						foreach (object cardsObj in cardsArr) 
						{
							Dictionary<string, object> cardsJson = (Dictionary<string, object>)cardsObj;
							string card = cardsJson["powerup"].ToString();
							int cardProbability = Convert.ToInt32(cardsJson["probability"]);
							// Cards are keyed by powerup name, so listing the same powerup twice
							// on one reel throws ArgumentException. A repeated reel_index within
							// one cost level throws the same way at the reels Add.
							reelData.cards.Add(card, cardProbability);
						}
						costLevel.reels.Add(reelData.reelIndex, reelData);
					}
					machineData.costLevels.Add(costLevel);
				}
				return machineData;
			}
			return null;
		}
	}
}
