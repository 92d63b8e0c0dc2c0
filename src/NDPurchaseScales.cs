/*
 * Loads purchase scale bands into a map keyed by their position in the response. Each band has an
 * inclusive level range, coin and cherry multipliers, and display fields. GetCurrentPurchaseScale
 * finds the band that contains the player's current inventory level. GetPurchaseScaleForItem turns
 * that band into a multiplier for "tokens" or "cash". GetNextPurchaseScale uses the position keys
 * to return the band that follows the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library;
using DictionaryExtensions = Velrilix.Core.Extensions.DictionaryExtensions;

public class NDPurchaseScalesStore : NetworkData.NetworkDataStore
{
    public Dictionary<int, PurchaseScaleData> scaleInfo = new Dictionary<int, PurchaseScaleData>();
}

public class NDPurchaseScales : BPNetworkData
{
    public NDPurchaseScales()
    {
    }

    public override string GetDataName() { return "nd_purchase_scales"; }

    /// <summary>
    /// For example, if the current band has cherryMultiplier 1.5, "tokens" returns 1.5. Any other
    /// item name, or no band matching the level, returns 1.
    /// </summary>
    public float GetPurchaseScaleForItem(string itemName)
    {
        float multiplier = 1f;
        PurchaseScaleData data = GetCurrentPurchaseScale();
        if (data != null)
        {
            if (itemName == "tokens")
            {
                multiplier = data.cherryMultiplier;
            }
            else if (itemName == "cash")
            {
                multiplier = data.coinMultiplier;
            }
        }
        return multiplier;
    }


    public PurchaseScaleData GetCurrentPurchaseScale()
    {
        // The first band whose minLevel to maxLevel range contains the level is returned, so
        // overlapping bands resolve to whichever one the enumeration reaches first.
        var scales = (GetActiveData() as NDPurchaseScalesStore).scaleInfo;
        foreach (var scale in scales.Values)
        {
            var level = BingoPop.Get().networkDataController.Inventory.Level;
            if (level >= scale.minLevel && level <= scale.maxLevel)
            {
                return scale;
            }
        }
        return null;
    }

    public PurchaseScaleData GetNextPurchaseScale()
    {
        NDPurchaseScalesStore data = GetActiveData() as NDPurchaseScalesStore;
        int currentScaleIndex = -1;
        PurchaseScaleData currentScaleData = GetCurrentPurchaseScale();
        if (currentScaleData == null) return null;
        // This loop needs the keys to run from 0 to Count - 1 with no gaps, as ProcessJSON assigns
        // them. Bands are compared by reference. For example, with three bands: current at 1
        // returns band 2, and current at 2 returns null.
        for (int i = 0; i < data.scaleInfo.Count; i++)
        {
            if (data.scaleInfo[i] == currentScaleData)
            {
                currentScaleIndex = i;
                break;
            }
        }

        if (currentScaleIndex == -1 || currentScaleIndex == data.scaleInfo.Count - 1) { return null; }

        return data.scaleInfo[currentScaleIndex + 1];
    }

    protected override NetworkData.NetworkDataStore GenerateEmptyData()
    {
        NDPurchaseScalesStore data = new NDPurchaseScalesStore();
        return data;
    }

    protected override bool ValidateResponse(ref object response)
    {
        var jsondict = response as Dictionary<string, object>;
        if (jsondict == null)
            return false;

        if (!jsondict.ContainsKey("data")) { return false; }

        return true;
    }

    protected override bool ProcessJSON(ref object response, out NetworkData.NetworkDataStore newDataStore)
    {
        NDPurchaseScalesStore data;
        newDataStore = data = new NDPurchaseScalesStore();

        var jsondict = (Dictionary<string, object>)response;

        // The counter becomes the key, so keys are consecutive from 0 in response order, which
        // GetNextPurchaseScale depends on.
        int i = 0;
        foreach (var node in (List<object>)jsondict["data"])
        {
            var scale_node = (Dictionary<string, object>)node;
            PurchaseScaleData parsedData = ParseScaleData(scale_node);
            // Every node is stored, even one with no fields, and it then has whatever a new
            // PurchaseScaleData starts with.
            data.scaleInfo.Add(i, parsedData);
            i++;
        }
        return true;
    }

    private PurchaseScaleData ParseScaleData(Dictionary<string, object> node)
    {
        PurchaseScaleData data = new PurchaseScaleData();
        // Each field is optional. A missing or null value leaves the value the new object was
        // created with.
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(node, "min_level"))
        {
            data.minLevel = Convert.ToInt32(node["min_level"]);
        }
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(node, "max_level"))
        {
            data.maxLevel = Convert.ToInt32(node["max_level"]);
        }
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(node, "coin_multiplier"))
        {
            data.coinMultiplier = Convert.ToSingle(node["coin_multiplier"]);
        }
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(node, "cherry_multiplier"))
        {
            data.cherryMultiplier = Convert.ToSingle(node["cherry_multiplier"]);
        }
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(node, "image_path"))
        {
            data.imagePath = node["image_path"].ToString();
        }
        if (DictionaryExtensions.ContainsKeyAndValueNotNull(node, "badge_alignment"))
        {
            data.badgeAlignment = node["badge_alignment"].ToString();
        }

        return data;
    }
}
