using System;
using Velrilix.Core;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// Owns the game's reference data store. The store is created at construction so its providers
    /// and callbacks can be set before Initialize; LoadContent reads the default (shipped) data and
    /// QueryNetworkProvider the server's.
    /// </summary>
    public abstract class DataStoreController : VelrilixController
    {
        protected string m_HostURL;
        protected Action<WebRequest> m_webSend;
        protected BaseDataStore m_baseDataStore;

        public DataStoreController(string hostURL, Action<WebRequest> webSend, VersionPlatform platform, Version currentVersion)
        {
            m_HostURL = hostURL;
            m_webSend = webSend;
            m_baseDataStore = CreateDataStore();
            m_baseDataStore.Configure(platform, currentVersion);
        }

        public abstract BaseDataStore CreateDataStore();

        public BaseDataStore GetBaseDataStore()
        {
            return m_baseDataStore;
        }

        public StoreModel GetBaseStoreData()
        {
            return m_baseDataStore.GetStoreModel();
        }

        public override bool LoadContent()
        {
            bool loaded = false;
            m_baseDataStore.LoadDefault((bool success) => { loaded = success; });
            return loaded;
        }

        public virtual void QueryNetworkProvider(Action<bool> onComplete)
        {
            m_baseDataStore.QueryNetwork(onComplete);
        }
    }
}
