/*
 * Reference data for one collection event: string references to its tier data set, art set, reward
 * distributor, collection item, schedule, leaderboards and notification, plus the factors
 * CollectionEvent applies to tier costs and rewards. PostProcessData makes the collection item
 * default to the event's own reference.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[Group("Events")]
	public class RDCollectionEvent : BaseEntityDocument
	{
		[EntityReference("CollectionEventDataSets", false)]
		public string eventDataSet = string.Empty;
		[EntityReference("CollectionEventArtSets", false)]
		public string eventArtSet = string.Empty;
		[EntityReference("RewardDistributors", false)]
		public string rewardDistributor = string.Empty;
		[EntityReference("CollectionItems", false)]
		public string collectionItem = string.Empty;

		/// <summary>
		/// Keyed by TierNumber with a reward group reference as value; GetRewardForTier checks it
		/// before the tier's own group.
		/// </summary>
		[Description("Override rewards to give out for a specific tier")]
		public Dictionary<int, string> tierRewardOverrides;

		/// <summary>
		/// Applied only while the schedule is active, through CollectionEvent.distributorEnd.
		/// </summary>
		[Description("The number of days before the EndTime that the event will stop distributing collectibles")]
		public int RewardCutoffDays = 1;

		[Deprecated("Use EventSchedule instead")]
		public DateTime startTime;
		[Deprecated("Use EventSchedule instead")]
		public DateTime endTime;
		[EntityReference("Schedules", true)]
		public string eventSchedule;

		/// <summary>
		/// ClearOldIterationItems compares stored item iterations with this value to relabel items
		/// instead of clearing them.
		/// </summary>
		[Deprecated("Used in 4.4 builds and below, 4.5 forward uses start time")]
		public int iteration;

		[EntityReference("LeaderboardConfigs", true)]
		public string leaderboardConfig = string.Empty;
		[EntityReference("LeaderboardLayers", true)]
		public string clubLeaderboardLayer = string.Empty;

		public bool showDynamicPopup;

		[Description("When set, replaces the 9 item view in most prefabs with just this image")]
		public string collectionURLImage = string.Empty;

		public float rewardScaleFactor = 1f;
		[Description("Below 1, a dauber among the tier rewards is built from fragments of this size")]
		public float dauberRewardFraction = 1f;
		/// <summary>
		/// Multiplies each tier's amountRequired; the product is truncated to an int.
		/// </summary>
		public float pointsScaleFactor = 1f;

		[EntityReference("LocalNotifications", true)]
		[Description("Local notification to display")]
		public string localNotificationReference = string.Empty;
		[Description("Sends a notification at the event start time + X minutes")]
		public float localNotificationTimeOffset = 60;

		[EntityReference("UserSegments", true)]
		public List<string> userSegmentReferences;

		public RDCollectionEvent(string _refName)
		{
			reference = _refName;

		}
		public override void PostProcessData ()
		{
			base.PostProcessData ();

			// An empty collection item reference falls back to the event's reference.
			if (string.IsNullOrEmpty (collectionItem)) {
				collectionItem = reference;
			}

		}
	}
}
