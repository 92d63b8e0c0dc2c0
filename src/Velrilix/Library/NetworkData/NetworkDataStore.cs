/*
 * Base data store that holds only a version stamp, which starts at
 * NetworkDataObject.VersionStamp_Unset.
 */
using UnityEngine;

namespace Velrilix.Library.NetworkData
{
    [System.Obsolete]
    public class NetworkDataStore
    {
        public long versionStamp = NetworkDataObject.VersionStamp_Unset;
    }
}
