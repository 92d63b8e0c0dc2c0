/*
 * Reads a server list of name/enabled records into a table of feature flags and answers whether a
 * named feature is on. Records missing either field are dropped.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Velrilix.Core.Extensions;

namespace Bingo.Deprecated
{
    [System.Obsolete]
    public class NDFeaturesStore : NetworkDataStore
    {
        public Dictionary<string, bool> featureInfo = new Dictionary<string, bool>();
    }
    
    // Returned data object from the server.
    [System.Obsolete]
    public class NDFeatures : BPNetworkData
    {
        public override string GetDataName()
        {
            return "nd_features";
        }

        protected override bool ValidateResponse(ref object response)
        {
            Dictionary<string, object> responseDict = response as Dictionary<string, object>;
            if (responseDict == null)
            {
                return false;
            }

            if (!responseDict.ContainsKey("data"))
            {
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDFeaturesStore newStore;
            newDataStore = newStore = new NDFeaturesStore();

            Dictionary<string, object> responseDict = response as Dictionary<string, object>;
            List<object> dataList = responseDict["data"] as List<object>;
            foreach (Dictionary<string, object> record in dataList)
            {
                // The ContainsKey check skips later duplicates, so the first record for a name
                // keeps its value.
                if(record.ContainsKeyAndValueNotNull("name") 
                    && record.ContainsKeyAndValueNotNull("enabled") 
                    && !newStore.featureInfo.ContainsKey(record["name"].ToString()))
                {
                    // Convert.ToBoolean accepts a boolean, a numeric value where non-zero means
                    // true, or the text "True"/"False" in any letter case.
                    newStore.featureInfo.Add(record["name"].ToString(), Convert.ToBoolean(record["enabled"]));
                }
            }

            return true;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDFeaturesStore();
        }

        /// <summary>
        /// Reads the active store on each call. An unknown key logs a warning and counts as
        /// disabled, so IsFeatureEnabled("x") is false when no "x" record arrived.
        /// </summary>
        public bool IsFeatureEnabled(string featureKey)
        {
            if (((NDFeaturesStore)GetActiveData()).featureInfo.ContainsKey(featureKey))
            {
                return ((NDFeaturesStore)GetActiveData()).featureInfo[featureKey];
            }

            Debug.LogWarning("NDFeatures::Tried to access feature dictionary with invalid key \"" + featureKey + "\"");
            return false;
        }
    }
}
