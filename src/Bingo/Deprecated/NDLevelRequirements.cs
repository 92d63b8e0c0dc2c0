/*
 * Converts experience points to player levels and back. A server table of level to xp thresholds
 * covers the low levels, a linear formula continues the curve up to level 500, and an exponential
 * curve is used beyond that. LevelForXp remembers its last input and result, and ProcessJSON
 * clears that cache whenever new thresholds arrive.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core.Web;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using UnityEngine;

namespace Bingo.Deprecated {
	[System.Obsolete]
	public class NDLevelRequirementsStore : NetworkDataStore {
		public Dictionary<int, int> requirements = new Dictionary<int, int>();
	}

	[System.Obsolete]
	public class NDLevelRequirements : BPNetworkData {		
		/// <summary>
		/// The result for lastXpCache; -1 in lastXpCache marks the cache as empty.
		/// </summary>
		private int lastLevelCache;
		private int lastXpCache = -1;



		private int MAX_LEVEL_HAND_CRAFTED = 60;
		private int MAX_XP_HAND_CRAFTED = 228473;
		private int MAX_LEVEL_FOR_LINEAR_CURVE = 500;

		
		public NDLevelRequirements () {
		}

		
		public override string GetDataName () {
			return "nd_level_requirements";
		}

		protected override bool ValidateResponse (ref object response) {
			Dictionary<string, object> dict = response as Dictionary<string, object>;
			if (dict == null)
				return false;

			return dict.ContainsKey("data");
		}

		protected override bool ProcessJSON (ref object response, out NetworkDataStore newDataStore) {
			NDLevelRequirementsStore newRequirements;
			newDataStore = newRequirements = new NDLevelRequirementsStore ();
			// Clears the cached lookup, since the new table may give a different level for the
			// same xp.
			lastXpCache = -1;
			foreach(Dictionary<string, object> node in (List<object>)((Dictionary<string,object>)response)["data"]) {
				if (node.ContainsKeyAndValueNotNull("level") && node.ContainsKeyAndValueNotNull("xp")) {
					// Add throws on a repeated level.
					newRequirements.requirements.Add(Convert.ToInt32(node["level"]), Convert.ToInt32(node["xp"]));
				}
			}
			
			return true;
		}
		
		protected override NetworkDataStore GenerateEmptyData () {
			return new NDLevelRequirementsStore();
		}

		public int LevelForXp( int xp ) {
			if (xp == lastXpCache) {
				return lastLevelCache;
			}
			
			lastXpCache = xp;
			lastLevelCache = 1;

			//early exit due to broken data we used to have
			if(!m_bDataLoaded)
			{
				Debug.LogWarning("Error: Accessing NDLevelRequirements before it's loaded!");
				// The cache is cleared so the next call computes again once data is loaded; level
				// 1 is returned meanwhile.
				lastXpCache = -1;
				return(lastLevelCache);
			}

			if (xp <= MAX_XP_HAND_CRAFTED) {
				return LevelForXpHandCrafted(xp);
			}

			//analytically solve the approximation equation
			lastLevelCache = (int) ((xp-221642)/6832.0) + 60;
			if (lastLevelCache <= MAX_LEVEL_FOR_LINEAR_CURVE) {
				return lastLevelCache;
			}

			// Inverse of the exponential branch: level = ln(xp / 3227722) / 0.0025 + 500, so xp
			// 3227722 * e^0.25 gives 100 + 500 = 600.
			lastLevelCache =  ((int)(Math.Log(xp/3227722.0,Math.E)/.0025))+ MAX_LEVEL_FOR_LINEAR_CURVE;
			return lastLevelCache;
		}
		
		public int XpForLevel(int level) {

			if (GetActiveData() == null) {
				return 0;
			}
			
			// A table entry wins over the formulas at any level.
			if (((NDLevelRequirementsStore)GetActiveData()).requirements.ContainsKey(level)) {
				return ((NDLevelRequirementsStore)GetActiveData()).requirements[level];
			}
			
			// At level 500 this gives 221642 + 6832 * 440 = 3227722, the starting value of the
			// exponential branch below.
			if (level <= MAX_LEVEL_FOR_LINEAR_CURVE) {
				return (int)Math.Ceiling(221642.0 + 6832.0 * (level - MAX_LEVEL_HAND_CRAFTED));
			}
			
			return (int)Math.Ceiling(3227722 * Math.Pow(Math.E, 0.0025 * (level - MAX_LEVEL_FOR_LINEAR_CURVE)));
		}

		/// <summary>
		/// Returns the highest table level whose threshold is at most xp, starting from the 1 that
		/// LevelForXp stores just before calling. Table {1:0, 2:100, 3:300} with xp 250 gives 2.
		/// Dictionary order does not matter, because only larger keys replace the result.
		/// </summary>
		private int LevelForXpHandCrafted ( int xp ) {
			foreach (KeyValuePair<int, int> levelInfo in ((NDLevelRequirementsStore)GetActiveData()).requirements) {
				if (levelInfo.Key > lastLevelCache && levelInfo.Value <= xp) {
					lastLevelCache = levelInfo.Key;
				}
			}
			return lastLevelCache;
		}
	}



}
