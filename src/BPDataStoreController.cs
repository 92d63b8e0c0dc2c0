/*
 * Wraps the casual data store controller so it builds and exposes a BPDataStore, and it skips the
 * network provider query when the environment's debug flag for local reference data is set.
 */
using System;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Core;
using Velrilix.Library.ReferenceData;

/// <summary>
/// USAGE:
/// This class will handle all send/receive data manipulations required
/// </summary>
public class BPDataStoreController : CasualDataStoreController
{
    public BPDataStoreController (string hostURL, Action<WebRequest> webSend, VersionPlatform platform, Version currentVersion) : base (hostURL, webSend, platform, currentVersion)
    {
    }

    public override BaseDataStore CreateDataStore ()
    {
        // Assigns the public field as well as returning the store, so Data reads the store this
        // method created.
        return dataStore = new BPDataStore ();
    }

    public BPDataStoreModel Data {
        get { return dataStore.Data; }
    }

    public override void QueryNetworkProvider (Action<bool> onComplete)
    {
        if (!BingoPop.Get().m_environment.DebugUseLocalRefData) {
            base.QueryNetworkProvider (onComplete);
        } else {
            // Reports false without contacting the network while local reference data is in use.
            onComplete.Invoke (false);
        }
    }

    public BPDataStore dataStore;
}
