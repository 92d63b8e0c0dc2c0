/*
 * Parses a JSON list of power-up card slot machines into a map keyed by machine name. Each machine
 * holds a list of cost levels. Each cost level holds reels keyed by reel index, and each reel maps
 * power-up refs to integer probability values. ValidateResponse only checks that the response is a
 * list. The nested cost, reel and card fields are read with direct casts and indexers, so a
 * missing key or a wrong type there throws instead of being skipped. GetSlotMachineDataByRef logs
 * a warning and returns null for an unknown name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fastJSON;
using Velrilix.Library;
using DictionaryExtensions = Velrilix.Core.Extensions.DictionaryExtensions;

public class NDPowerupCardSlotMachineDataStore : NetworkData.NetworkDataStore
{
    public Dictionary<string, PowerupCardSlotMachineData> slotMachines = new Dictionary<string, PowerupCardSlotMachineData>();
}

public class NDPowerupCardSlotMachines : BPNetworkData
{
    public NDPowerupCardSlotMachines()
    {
    }

    public override string GetDataName() { return "nd_powerup_card_slot_machines"; }

    public PowerupCardSlotMachineData GetSlotMachineDataByRef(string slotRef)
    {
        NDPowerupCardSlotMachineDataStore data = GetActiveData() as NDPowerupCardSlotMachineDataStore;
        if (data.slotMachines.ContainsKey(slotRef))
        {
            return data.slotMachines[slotRef];
        }

        Debug.LogWarning("PowerupCardSlotMachineController::GetSlotMachineDataByRef: Couldn't find slot machine with name = " + slotRef);
        return null;
    }

    protected override bool ValidateResponse(ref object response)
    {
        List<object> responseList = response as List<object>;
        if (responseList == null)
        {
            return false;
        }

        return true;
    }

    protected override bool ProcessJSON(ref object response, out NetworkData.NetworkDataStore newDataStore)
    {
        newDataStore = new NDPowerupCardSlotMachineDataStore();
        NDPowerupCardSlotMachineDataStore data = newDataStore as NDPowerupCardSlotMachineDataStore;
        List<object> machinesList = response as List<object>;
        foreach (object machineObj in machinesList)
        {
            Dictionary<string, object> machineDict = machineObj as Dictionary<string, object>;
            PowerupCardSlotMachineData machineData = ParsePowerupCardSlotMachine(machineDict);

            if (machineData != null)
            {
                // A later machine with the same name replaces the earlier one, because the old
                // entry is removed before the new one is added.
                if (data.slotMachines.ContainsKey(machineData.name))
                {
                    data.slotMachines.Remove(machineData.name);
                }
                data.slotMachines.Add(machineData.name, machineData);
            }
        }

        return true;
    }

    protected override NetworkData.NetworkDataStore GenerateEmptyData()
    {
        NDPowerupCardSlotMachineDataStore data = new NDPowerupCardSlotMachineDataStore();
        return data;
    }

    private PowerupCardSlotMachineData ParsePowerupCardSlotMachine(Dictionary<string, object> machineJson)
    {
        PowerupCardSlotMachineData machineData = new PowerupCardSlotMachineData();
        // A machine without a non-null name or cost_levels returns null, and ProcessJSON skips it.
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(machineJson, "name")
          && DictionaryExtensions.ContainsKeyAndValueNotNull(machineJson, "cost_levels")
          )
        {
            machineData.name = machineJson["name"].ToString();

            // Get the reel and card orders
            List<object> costLevels = (List<object>)machineJson["cost_levels"];
            foreach (var costLevelObj in costLevels)
            {
                PowerupCardSlotCostData costData = new PowerupCardSlotCostData();
                Dictionary<string, object> costLevelJson = (Dictionary<string, object>)costLevelObj;
                // cost_type, base_cost, card_multiplier and min_cost are all required, and a
                // missing one throws KeyNotFoundException.
                costData.costType = costLevelJson["cost_type"].ToString();
                costData.baseCost = Convert.ToSingle(costLevelJson["base_cost"]);
                costData.cardMultiplier = Convert.ToSingle(costLevelJson["card_multiplier"]);
                costData.minCost = Convert.ToInt32(costLevelJson["min_cost"]);

                List<object> reelsList = (List<object>)costLevelJson["reels"];
                foreach (var reelObj in reelsList)
                {
                    PowerupCardSlotReelData reelData = new PowerupCardSlotReelData();
                    Dictionary<string, object> reelJson = (Dictionary<string, object>)reelObj;
                    reelData.reelIndex = Convert.ToInt32(reelJson["reel_index"]);
                    List<object> reelPCardsList = (List<object>)reelJson["powerup_cards"];
                    foreach (var reelPcardObj in reelPCardsList)
                    {
                        Dictionary<string, object> reelPcardJson = (Dictionary<string, object>)reelPcardObj;
                        String powerupRef = reelPcardJson["powerup"].ToString();
                        int probability = Convert.ToInt32(reelPcardJson["probability"]);

                        // A power-up ref repeated on the same reel makes Add throw an
                        // ArgumentException.
                        reelData.cards.Add(powerupRef, probability);
                    }

                    // A repeated reel_index within one cost level also makes Add throw.
                    costData.reels.Add(reelData.reelIndex, reelData);
                }


                // Cost levels are kept as a list in the order they appear in the response.
                machineData.costLevels.Add(costData);
            }

            return machineData;
        }

        return null;
    }
}
