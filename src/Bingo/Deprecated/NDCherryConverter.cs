/*
 * Fetches the cherry converter settings from the server as a network data object named
 * "nd_cherry_converter_store". ValidateResponse accepts only a dictionary containing the keys
 * active, coins_to_cherry_ratio and starting_cherry_percentage. ProcessJSON then copies them into
 * a new store, and GenerateEmptyData supplies a store holding default converter data.
 * GetCherryConverterData reads from whichever store is currently active.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
    [Obsolete]
    public class NDCherryConverterStore : NetworkDataStore
    {
        public CherryConverterData cherryConverterData = new CherryConverterData();
    }

    [Obsolete]
    public class NDCherryConverter : BPNetworkData
    {
        public NDCherryConverter() : base()
        {
        }

        public override string GetDataName()
        {
            return "nd_cherry_converter_store";
        }

        /// <summary>
        /// All three keys must be present, but their value types are not checked here.
        /// </summary>
        protected override bool ValidateResponse(ref object response)
        {
            Dictionary<string, object> responseData = response as Dictionary<string, object>;

            if (responseData == null)
            {
                return false;
            }

            if (!responseData.ContainsKey("active"))
            {
                return false;
            }

            if (!responseData.ContainsKey("coins_to_cherry_ratio"))
            {
                return false;
            }

            if (!responseData.ContainsKey("starting_cherry_percentage"))
            {
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDCherryConverterStore dataStore;
            newDataStore = dataStore = new NDCherryConverterStore();
            // The cast and the key lookups assume the dictionary shape checked in
            // ValidateResponse. Convert throws if a value cannot be converted.
            Dictionary<string, object> data = (Dictionary<string, object>)response;

            dataStore.cherryConverterData.active = Convert.ToBoolean(data["active"]);
            dataStore.cherryConverterData.coinsPerCherry = Convert.ToInt32(data["coins_to_cherry_ratio"]);
            dataStore.cherryConverterData.startingCherryPercentage = Convert.ToSingle(data["starting_cherry_percentage"]);

            return true;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            NDCherryConverterStore dataStore = new NDCherryConverterStore();
            return dataStore;
        }

        public CherryConverterData GetCherryConverterData()
        {
            // The cast assumes every active store came from this class's ProcessJSON or
            // GenerateEmptyData.
            return ((NDCherryConverterStore)GetActiveData()).cherryConverterData;
        }
    }
}
