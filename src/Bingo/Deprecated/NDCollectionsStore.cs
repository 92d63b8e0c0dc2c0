/*
 * Network data store holding classic collection data keyed by string, starting empty.
 */
using System.Collections.Generic;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
    public class NDCollectionsStore : NetworkDataStore
    {
        public Dictionary<string, ClassicCollectionData> collections = new Dictionary<string, ClassicCollectionData>();
    }
}
