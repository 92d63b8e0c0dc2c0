/*
 * Pairs a list of depot names with a string-to-string map; both fields start null by default.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Velrilix.Library.ReferenceData {
    public struct StoreMetaData {
        public List<string> depots;
        public Dictionary<string, string> alt_value_drivers;
    }
}
