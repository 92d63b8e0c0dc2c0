using System;
using System.Collections.Generic;

namespace Velrilix.Library.ReferenceData.DataProviders
{
    /// <summary>
    /// A source of reference data: answers with the store's JSON text ({"DepotName": [document, ...]}).
    /// </summary>
    public abstract class DataProvider
    {
        /// <summary>
        /// depots names the depots wanted; testGroups, when given, the player's test groups.
        /// </summary>
        public abstract void Load(List<string> depots, Dictionary<string, string> testGroups, Action<bool, string> onComplete);
    }
}
