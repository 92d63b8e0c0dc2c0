/*
 * Holds the reward distributor entries in a list, which starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library;
using DictionaryExtensions = Velrilix.Core.Extensions.DictionaryExtensions;

public class NDRewardDistributorsStore : NetworkData.NetworkDataStore
{
    public List<RewardDistributorData> rewardDistributors = new List<RewardDistributorData>();
}
