/*
 * A data store of ModeData entries keyed by string, with no logic beyond the dictionary.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Bingo.ReferenceData;
using UnityEngine;

namespace Bingo.Deprecated {
	[System.Obsolete]
	public class NDModesStore : NetworkDataStore {
		public Dictionary<string, ModeData> modes = new Dictionary<string, ModeData>();
		
	}

}
