using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Velrilix.Library.ReferenceData.DataProviders;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// Holds the live model and fills it from two providers: the default one (data shipped with
    /// the game) and the network one (the server's current data). Each read builds a new model and
    /// hands it to the live model's OnDataStoreUpdated, which takes over the depots that came in.
    /// </summary>
    public abstract class BaseDataStore
    {
        protected VersionPlatform m_platform;
        protected Version m_currentVersion;
        private DataProvider m_defaultProvider;
        private DataProvider m_networkProvider;
        private Func<Dictionary<string, string>> m_testGroupCallback;

        public abstract StoreModel GetStoreModel();

        protected abstract StoreModel CreateStoreModel();

        public void Configure(VersionPlatform platform, Version currentVersion)
        {
            m_platform = platform;
            m_currentVersion = currentVersion;
        }

        public void SetDefaultProvider(DataProvider provider)
        {
            m_defaultProvider = provider;
        }

        public void SetNetworkProvider(DataProvider provider)
        {
            m_networkProvider = provider;
        }

        /// <summary>
        /// The callback gives the player's test groups; it is read at each network query and sent
        /// with it, so the server can answer with the values of those groups.
        /// </summary>
        public void SetTestGroupCallback(Func<Dictionary<string, string>> callback)
        {
            m_testGroupCallback = callback;
        }

        public void LoadDefault(Action<bool> onComplete)
        {
            List<string> depots = GetStoreModel().GetDepotNames();
            Load(m_defaultProvider, depots, null, onComplete);
        }

        public void QueryNetwork(Action<bool> onComplete)
        {
            List<string> depots = GetStoreModel().TakeQueryDepots();
            Dictionary<string, string> testGroups = m_testGroupCallback != null ? m_testGroupCallback() : null;
            Load(m_networkProvider, depots, testGroups, onComplete);
        }

        public virtual void OnDataUpdated()
        {
        }

        private void Load(DataProvider provider, List<string> depots, Dictionary<string, string> testGroups, Action<bool> onComplete)
        {
            if (provider == null)
            {
                UnityEngine.Debug.LogError("BaseDataStore: no data provider set");
                onComplete(false);
                return;
            }
            provider.Load(depots, testGroups, (bool success, string text) =>
            {
                onComplete(success && Apply(text, depots));
            });
        }

        private bool Apply(string text, List<string> depots)
        {
            StoreModel incoming = CreateStoreModel();
            try
            {
                incoming.Load(JObject.Parse(text), depots, m_platform, m_currentVersion);
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.LogError("BaseDataStore: reference data could not be read: " + e.Message);
                return false;
            }
            if (!GetStoreModel().OnDataStoreUpdated(incoming))
                return false;
            OnDataUpdated();
            return true;
        }
    }
}
