using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// The depots of a store, registered by name. The name is the key of the depot's document list
    /// in the store's JSON ({"DepotName": [document, ...], ...}) and in the server query.
    /// </summary>
    public class StoreModel
    {
        private Dictionary<string, IDepotEntity> m_depots = new Dictionary<string, IDepotEntity>();
        private List<string> m_overrideQueryDepots;

        /// <summary>
        /// Registering under a name already used replaces the depot held for it.
        /// </summary>
        public void RegisterDepot(string name, IDepotEntity depot)
        {
            m_depots[name] = depot;
        }

        public string GetDepotName(IDepotEntity depot)
        {
            foreach (KeyValuePair<string, IDepotEntity> pair in m_depots)
            {
                if (pair.Value == depot)
                    return pair.Key;
            }
            return null;
        }

        /// <summary>
        /// The next network query asks for these depots only; the query after it asks for all again.
        /// </summary>
        public void SetOverrideQueryDepots(List<string> depots)
        {
            m_overrideQueryDepots = depots;
        }

        public List<string> GetDepotNames()
        {
            return new List<string>(m_depots.Keys);
        }

        public List<string> TakeQueryDepots()
        {
            List<string> depots = m_overrideQueryDepots ?? GetDepotNames();
            m_overrideQueryDepots = null;
            return depots;
        }

        /// <summary>
        /// Called on the live model with a model freshly read from a provider. Subclasses take over
        /// the depots of newDataStore that are valid.
        /// </summary>
        public virtual bool OnDataStoreUpdated(StoreModel newDataStore)
        {
            return newDataStore != null;
        }

        /// <summary>
        /// Reads each named depot that the JSON holds; the others stay unread (not valid).
        /// </summary>
        public void Load(JObject store, List<string> depotNames, VersionPlatform platform, Version currentVersion)
        {
            foreach (string name in depotNames)
            {
                IDepotEntity depot;
                JArray documents = store[name] as JArray;
                if (documents != null && m_depots.TryGetValue(name, out depot))
                {
                    depot.Load(documents, platform, currentVersion);
                }
            }
        }

        public JObject Save()
        {
            JObject store = new JObject();
            foreach (KeyValuePair<string, IDepotEntity> pair in m_depots)
            {
                if (pair.Value.IsValid())
                    store[pair.Key] = pair.Value.Save();
            }
            return store;
        }
    }
}
