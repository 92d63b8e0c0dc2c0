/*
 * Pairs a tier name with a collection name, both plain strings.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.View
{
	public struct TierRewardData {
		public string tierName;
		public string collectionName;
	}
}
