/*
 * Keeps server-sent name/value settings as invariant-culture strings and offers typed reads with
 * caller-supplied defaults. ProcessJSON fills a fresh store from the "data" list. From that same
 * response, it also pushes two stale-count settings into the user controller. The typed getters
 * all go through GetSetting and return the given default when the setting is absent, empty or
 * fails to parse.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
    [Obsolete]
    public class NDGameSettingsStore : NetworkDataStore
    {
        public Dictionary<string, string> gameSettings = new Dictionary<string, string>();
    }

    // Returned data object from the server.
    [Obsolete]
    public class NDGameSettings : BPNetworkData
    {
        public override string GetDataName()
        {
            return "nd_game_settings";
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
            NDGameSettingsStore newStore;
            newDataStore = newStore = new NDGameSettingsStore();

            Dictionary<string, object> responseDict = response as Dictionary<string, object>;
            List<object> dataList = responseDict["data"] as List<object>;
            foreach (Dictionary<string, object> record in dataList)
            {
                // A record needs both keys non-null. A repeated name overwrites the earlier value
                // through the indexer, so the last one wins.
                if (record.ContainsKeyAndValueNotNull("name") && record.ContainsKeyAndValueNotNull("value"))
                {
                    // Invariant culture keeps numbers in a form GetFloatSetting can read back,
                    // e.g. 1.5 is stored as "1.5" and a boolean true as "True".
                    newStore.gameSettings[record["name"].ToString()] = Convert.ToString(record["value"], CultureInfo.InvariantCulture);
                }
            }

            // These values are read from newStore, so they come from this response.
            if (newStore.gameSettings.ContainsKey("max_user_data_stale_count"))
            {
                // Applied only when the key is present; when it is absent, the controller keeps
                // its current value.
                BingoPop.Get().userController.maxUserDataStaleCount = Convert.ToInt32(newStore.gameSettings["max_user_data_stale_count"]);
            }

            if(newStore.gameSettings.ContainsKey("reset_user_data_stale_count_time"))
            {
                BingoPop.Get().userController.resetUserDataStaleCountTime = Convert.ToSingle(newStore.gameSettings["reset_user_data_stale_count_time"], CultureInfo.InvariantCulture);
            }

            return true;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDGameSettingsStore();
        }

        /// <summary>
        /// Int32.TryParse uses the current culture and rejects fractions, so a stored "2.5" yields
        /// defaultValue.
        /// </summary>
        public int GetIntSetting( string name, int defaultValue )
        {
            string s = GetSetting( name );
            if ( string.IsNullOrEmpty( s ) )
            {
                return defaultValue;
            }

            int value;
            if ( !Int32.TryParse( s, out value ) )
            {
                return defaultValue;
            }

            return value;
        }

        public float GetFloatSetting( string name, float defaultValue )
        {
            string s = GetSetting( name );
            if ( string.IsNullOrEmpty( s ) )
            {
                return defaultValue;
            }

            float value;
            // Parses with invariant culture and allows thousands separators, e.g. "1,000.5" gives
            // 1000.5. Anything that fails to parse gives defaultValue.
            if ( !float.TryParse( s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value ) )
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// bool.TryParse accepts "true"/"false" in any letter case, so the "True" stored for a
        /// boolean reads back as true, but "1" gives defaultValue.
        /// </summary>
        public bool GetBoolSetting( string name, bool defaultValue )
        {
            string s = GetSetting( name );
            if ( string.IsNullOrEmpty( s ) )
            {
                return defaultValue;
            }

            bool value;
            if ( !bool.TryParse( s, out value ) )
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Returns null when there is no active store or the name is unknown, and the typed getters
        /// turn that null into their defaults.
        /// </summary>
        public string GetSetting( string name )
        {
            NDGameSettingsStore store = GetActiveData() as NDGameSettingsStore;
            if ( store != null && store.gameSettings.ContainsKey( name ) )
            { 
                return store.gameSettings[ name ];
            }

            return null;
        }
    }
}
