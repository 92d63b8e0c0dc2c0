/*
 * Converts RewardDistributorData into a reference-data document that describes how rewards are
 * handed out, either globally or per collection event. The bundle name serves as the document
 * reference. Tile limits, points per cherry, the booster icon and the time window are copied, and
 * each stage reward is copied into a new StageRewards under the same key as in the source.
 */
using Bingo.Deprecated;
using UnityEngine;
using Velrilix.Library.ReferenceData;
using Velrilix.Library;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class StageRewards
	{
		public bool OverridePointsPerCherry = false;
		public int PointsPerCherry = -1;
		public string RewardGroupName;
		public string stageRef;
	}

	public class RDRewardDistributor : BaseEntityDocument
	{
		public string defaultRewardGroupName;
		public DistributorType distributorType;
		public int globalMinTiles = 0;
		public int globalMaxTiles = 0;
		public int pointsPerCherry = 0;
		public DateTime start;
		public DateTime end;
		public string stageBoosterIcon;

		public Dictionary<string, StageRewards> stageRewards;

		public string bundle;

		public RDRewardDistributor(string _refName)
		{
			reference = _refName;
		}

		public static RDRewardDistributor ConvertFromND(RewardDistributorData oldData)
		{
			RDRewardDistributor newData = new RDRewardDistributor(oldData.bundle);
			// The match is case-sensitive: only exactly "Global" maps to Global, and any other
			// string, including null or "global", becomes CollectionEvent.
			if (oldData.distributorType == "Global")
			{
				newData.distributorType = DistributorType.Global;
			}
			else
			{
				newData.distributorType = DistributorType.CollectionEvent;
			}
			newData.defaultRewardGroupName = oldData.defaultRewardGroupName;
			newData.globalMinTiles = oldData.globalMinTiles;
			newData.globalMaxTiles = oldData.globalMaxTiles;
			newData.pointsPerCherry = oldData.pointsPerCherry;
			newData.stageBoosterIcon = oldData.stageBoosterIcon;
			newData.start = oldData.start;
			newData.end = oldData.end;
			newData.bundle = oldData.bundle;

			newData.stageRewards = new Dictionary<string, StageRewards>();
			foreach (var k in oldData.stageRewards.Keys)
			{
				var oldStageReward = oldData.stageRewards[k];
				// Creating a fresh StageRewards for each key keeps the document from sharing stage
				// objects with the source data.
				var newStageReward = new StageRewards();
				newStageReward.OverridePointsPerCherry = oldStageReward.OverridePointsPerCherry;
				newStageReward.PointsPerCherry = oldStageReward.PointsPerCherry;
				newStageReward.RewardGroupName = oldStageReward.RewardGroupName;
				newStageReward.stageRef = oldStageReward.stageRef;
				newData.stageRewards.Add(k, newStageReward);
			}

			newData.enabled = true;
			return newData;
		}
	}
}
