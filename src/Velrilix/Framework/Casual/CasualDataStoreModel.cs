/*
 * Holds the casual framework's reference-data depots, each created in the constructor with this
 * model as its owner and registered under a fixed name. Most depots sit in private fields behind
 * virtual read-only properties; three are public fields. When a new store arrives,
 * OnDataStoreUpdated first checks that it is also a CasualDataStoreModel and that the base class
 * accepts it. It then adopts, one by one, each depot of the new model that reports itself valid,
 * re-registering it under the same name. A depot that is not valid in the new store keeps its
 * current data, so after an update the model can mix old and new depots.
 */
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The framework's depots, registered under their generic names (the names EntityReference
	/// attributes use). A game's model overrides the virtual ones to hand out its own depots.
	/// </summary>
	public class CasualDataStoreModel : StoreModel
	{
		/// <summary>
		/// These three depots are plain public fields rather than virtual properties, so a derived
		/// model cannot override them; OnDataStoreUpdated reassigns them directly.
		/// </summary>
		public DepotEntity<RDEventSchedule> Schedules;
		public DepotEntity<RDIAPProduct> IAPProducts;
		public DepotEntity<RDGachaBox> GachaBoxes;
		/// <summary>
		/// Backing fields for the virtual properties below. OnDataStoreUpdated reads and writes
		/// these fields on both models, not the properties, so overriding a property does not
		/// change which depot is taken over or registered.
		/// </summary>
		private DepotEntity<RDCollectionItem> m_CollectionItems;
		private DepotEntity<RDCollectionEvent> m_CollectionEvents;
		private DepotEntity<RDCollectionEventArt> m_CollectionEventArtSets;
		private DepotEntity<RDCollectionEventData> m_CollectionEventDataSets;
		private DepotEntity<RDRewardGroup> m_RewardGroups;
		private DepotEntity<RDJingotTest> m_JingotTests;
		private DepotEntity<RDRemoteBundle> m_RemoteBundles;
		private DepotEntity<RDAlert> m_Alerts;
		private DepotEntity<RDGoal> m_Goals;
		private DepotEntity<RDGoalSet> m_GoalSets;
		private DepotEntity<RDGoalSetItem> m_GoalSetItems;
		private DepotEntity<RDGoalEvent> m_GoalEvents;
		private DepotEntity<RDScaleSet> m_ScaleSets;
		private DepotEntity<RDLeaderboardLayer> m_LeaderboardLayers;
		private DepotEntity<RDRewardScaleSet> m_RewardScaleSets;
		/// <summary>
		/// The field name is singular, but the depot is registered as "RewardDistributors" both in
		/// the constructor and in OnDataStoreUpdated; the two strings must stay identical.
		/// </summary>
		private DepotEntity<RDRewardDistributor> m_RewardDistributor;
		private DepotEntity<RDUserSegment> m_UserSegments;
		private DepotEntity<RDLTOSet> m_LTOSets;
		private DepotEntity<RDFeature> m_Features;
		private DepotEntity<RDLeaderboardConfig> m_LeaderboardConfigs;
		private DepotEntity<RDLeaderboardInterval> m_LeaderboardIntervals;
		private DepotEntity<RDLeaderboardEvent> m_LeaderboardEvents;
		private DepotEntity<RDEventTicketItem> m_EventTicketItems;
		private DepotEntity<RDLocalNotification> m_LocalNotifications;
		private DepotEntity<RDLocalNotificationEvent> m_LocalNotificationEvents;

		/// <summary>
		/// Each property returns its backing field. An override can hand out a different depot, but
		/// the constructor registers the field's instance, so the registered depot and the
		/// overridden property can differ.
		/// </summary>
		public virtual DepotEntity<RDCollectionItem> CollectionItems { get { return m_CollectionItems; } }
		public virtual DepotEntity<RDCollectionEvent> CollectionEvents { get { return m_CollectionEvents; } }
		public virtual DepotEntity<RDCollectionEventArt> CollectionEventArtSets { get { return m_CollectionEventArtSets; } }
		public virtual DepotEntity<RDCollectionEventData> CollectionEventDataSets { get { return m_CollectionEventDataSets; } }
		public virtual DepotEntity<RDRewardGroup> RewardGroups { get { return m_RewardGroups; } }
		public virtual DepotEntity<RDJingotTest> JingotTests { get { return m_JingotTests; } }
		public virtual DepotEntity<RDRemoteBundle> RemoteBundles { get { return m_RemoteBundles; } }
		public virtual DepotEntity<RDAlert> Alerts { get { return m_Alerts; } }
		public virtual DepotEntity<RDGoal> Goals { get { return m_Goals; } }
		public virtual DepotEntity<RDGoalSet> GoalSets { get { return m_GoalSets; } }
		public virtual DepotEntity<RDGoalSetItem> GoalSetItems { get { return m_GoalSetItems; } }
		public virtual DepotEntity<RDGoalEvent> GoalEvents { get { return m_GoalEvents; } }
		public virtual DepotEntity<RDScaleSet> ScaleSets { get { return m_ScaleSets; } }
		public virtual DepotEntity<RDLeaderboardLayer> LeaderboardLayers { get { return m_LeaderboardLayers; } }
		public virtual DepotEntity<RDRewardScaleSet> RewardScaleSets { get { return m_RewardScaleSets; } }
		public virtual DepotEntity<RDRewardDistributor> RewardDistributor { get { return m_RewardDistributor; } }
		public virtual DepotEntity<RDUserSegment> UserSegments { get { return m_UserSegments; } }
		public virtual DepotEntity<RDLTOSet> LTOSets { get { return m_LTOSets; } }
		public virtual DepotEntity<RDFeature> Features { get { return m_Features; } }
		public virtual DepotEntity<RDLeaderboardConfig> LeaderboardConfigs { get { return m_LeaderboardConfigs; } }
		public virtual DepotEntity<RDLeaderboardInterval> LeaderboardIntervals { get { return m_LeaderboardIntervals; } }
		public virtual DepotEntity<RDLeaderboardEvent> LeaderboardEvents { get { return m_LeaderboardEvents; } }
		public virtual DepotEntity<RDEventTicketItem> EventTicketItems { get { return m_EventTicketItems; } }
		public virtual DepotEntity<RDLocalNotification> LocalNotifications { get { return m_LocalNotifications; } }
		public virtual DepotEntity<RDLocalNotificationEvent> LocalNotificationEvents { get { return m_LocalNotificationEvents; } }

		/// <summary>
		/// The registration order here matches the order of the update checks in
		/// OnDataStoreUpdated, and every name appears in both places. A depot added here also needs
		/// a matching valid-check line there, or it will never be refreshed on update.
		/// </summary>
		public CasualDataStoreModel()
		{
			// The assignment sits inside the argument, so the field and the registered entry hold
			// the same instance; creating the depot in a separate expression would break that
			// link.
			RegisterDepot("Schedules", Schedules = new DepotEntity<RDEventSchedule>(this));
			RegisterDepot("IAPProducts", IAPProducts = new DepotEntity<RDIAPProduct>(this));
			RegisterDepot("GachaBoxes", GachaBoxes = new DepotEntity<RDGachaBox>(this));
			RegisterDepot("CollectionItems", m_CollectionItems = new DepotEntity<RDCollectionItem>(this));
			RegisterDepot("CollectionEvents", m_CollectionEvents = new DepotEntity<RDCollectionEvent>(this));
			RegisterDepot("CollectionEventArtSets", m_CollectionEventArtSets = new DepotEntity<RDCollectionEventArt>(this));
			RegisterDepot("CollectionEventDataSets", m_CollectionEventDataSets = new DepotEntity<RDCollectionEventData>(this));
			RegisterDepot("RewardGroups", m_RewardGroups = new DepotEntity<RDRewardGroup>(this));
			RegisterDepot("JingotTests", m_JingotTests = new DepotEntity<RDJingotTest>(this));
			RegisterDepot("RemoteBundles", m_RemoteBundles = new DepotEntity<RDRemoteBundle>(this));
			RegisterDepot("Alerts", m_Alerts = new DepotEntity<RDAlert>(this));
			RegisterDepot("Goals", m_Goals = new DepotEntity<RDGoal>(this));
			RegisterDepot("GoalSets", m_GoalSets = new DepotEntity<RDGoalSet>(this));
			RegisterDepot("GoalSetItems", m_GoalSetItems = new DepotEntity<RDGoalSetItem>(this));
			RegisterDepot("GoalEvents", m_GoalEvents = new DepotEntity<RDGoalEvent>(this));
			RegisterDepot("ScaleSets", m_ScaleSets = new DepotEntity<RDScaleSet>(this));
			RegisterDepot("LeaderboardLayers", m_LeaderboardLayers = new DepotEntity<RDLeaderboardLayer>(this));
			RegisterDepot("RewardScaleSets", m_RewardScaleSets = new DepotEntity<RDRewardScaleSet>(this));
			RegisterDepot("RewardDistributors", m_RewardDistributor = new DepotEntity<RDRewardDistributor>(this));
			RegisterDepot("UserSegments", m_UserSegments = new DepotEntity<RDUserSegment>(this));
			RegisterDepot("LTOSets", m_LTOSets = new DepotEntity<RDLTOSet>(this));
			RegisterDepot("Features", m_Features = new DepotEntity<RDFeature>(this));
			RegisterDepot("LeaderboardConfigs", m_LeaderboardConfigs = new DepotEntity<RDLeaderboardConfig>(this));
			RegisterDepot("LeaderboardIntervals", m_LeaderboardIntervals = new DepotEntity<RDLeaderboardInterval>(this));
			RegisterDepot("LeaderboardEvents", m_LeaderboardEvents = new DepotEntity<RDLeaderboardEvent>(this));
			RegisterDepot("EventTicketItems", m_EventTicketItems = new DepotEntity<RDEventTicketItem>(this));
			RegisterDepot("LocalNotifications", m_LocalNotifications = new DepotEntity<RDLocalNotification>(this));
			RegisterDepot("LocalNotificationEvents", m_LocalNotificationEvents = new DepotEntity<RDLocalNotificationEvent>(this));
		}

		/// <summary>
		/// Takes over each depot of the new model that is valid; the others keep their data.
		/// </summary>
		public override bool OnDataStoreUpdated(StoreModel newDataStore)
		{
			// The 'as' cast yields null for a store of any other type, and that case is rejected
			// below.
			CasualDataStoreModel updated = newDataStore as CasualDataStoreModel;
			// Because '||' short-circuits, the base update runs only for a CasualDataStoreModel.
			// Since this check comes first, a false from either test returns before any depot is
			// replaced, leaving the whole model unchanged.
			if (updated == null || !base.OnDataStoreUpdated(newDataStore))
			{
				return false;
			}

			// Each line repeats one pattern: if the incoming depot is valid, assign it to the
			// field and register it again under its constructor name. For example, if the new
			// store's Goals is invalid but its GoalSets is valid, Goals keeps the old data while
			// GoalSets switches to the new.
			if (updated.Schedules.IsValid()) RegisterDepot("Schedules", Schedules = updated.Schedules);
			if (updated.IAPProducts.IsValid()) RegisterDepot("IAPProducts", IAPProducts = updated.IAPProducts);
			if (updated.GachaBoxes.IsValid()) RegisterDepot("GachaBoxes", GachaBoxes = updated.GachaBoxes);
			if (updated.m_CollectionItems.IsValid()) RegisterDepot("CollectionItems", m_CollectionItems = updated.m_CollectionItems);
			if (updated.m_CollectionEvents.IsValid()) RegisterDepot("CollectionEvents", m_CollectionEvents = updated.m_CollectionEvents);
			if (updated.m_CollectionEventArtSets.IsValid()) RegisterDepot("CollectionEventArtSets", m_CollectionEventArtSets = updated.m_CollectionEventArtSets);
			if (updated.m_CollectionEventDataSets.IsValid()) RegisterDepot("CollectionEventDataSets", m_CollectionEventDataSets = updated.m_CollectionEventDataSets);
			if (updated.m_RewardGroups.IsValid()) RegisterDepot("RewardGroups", m_RewardGroups = updated.m_RewardGroups);
			if (updated.m_JingotTests.IsValid()) RegisterDepot("JingotTests", m_JingotTests = updated.m_JingotTests);
			if (updated.m_RemoteBundles.IsValid()) RegisterDepot("RemoteBundles", m_RemoteBundles = updated.m_RemoteBundles);
			if (updated.m_Alerts.IsValid()) RegisterDepot("Alerts", m_Alerts = updated.m_Alerts);
			if (updated.m_Goals.IsValid()) RegisterDepot("Goals", m_Goals = updated.m_Goals);
			if (updated.m_GoalSets.IsValid()) RegisterDepot("GoalSets", m_GoalSets = updated.m_GoalSets);
			if (updated.m_GoalSetItems.IsValid()) RegisterDepot("GoalSetItems", m_GoalSetItems = updated.m_GoalSetItems);
			if (updated.m_GoalEvents.IsValid()) RegisterDepot("GoalEvents", m_GoalEvents = updated.m_GoalEvents);
			if (updated.m_ScaleSets.IsValid()) RegisterDepot("ScaleSets", m_ScaleSets = updated.m_ScaleSets);
			if (updated.m_LeaderboardLayers.IsValid()) RegisterDepot("LeaderboardLayers", m_LeaderboardLayers = updated.m_LeaderboardLayers);
			if (updated.m_RewardScaleSets.IsValid()) RegisterDepot("RewardScaleSets", m_RewardScaleSets = updated.m_RewardScaleSets);
			// The name here must match the constructor's "RewardDistributors", not the singular
			// field name, or the adopted depot would be registered under a second name.
			if (updated.m_RewardDistributor.IsValid()) RegisterDepot("RewardDistributors", m_RewardDistributor = updated.m_RewardDistributor);
			if (updated.m_UserSegments.IsValid()) RegisterDepot("UserSegments", m_UserSegments = updated.m_UserSegments);
			if (updated.m_LTOSets.IsValid()) RegisterDepot("LTOSets", m_LTOSets = updated.m_LTOSets);
			if (updated.m_Features.IsValid()) RegisterDepot("Features", m_Features = updated.m_Features);
			if (updated.m_LeaderboardConfigs.IsValid()) RegisterDepot("LeaderboardConfigs", m_LeaderboardConfigs = updated.m_LeaderboardConfigs);
			if (updated.m_LeaderboardIntervals.IsValid()) RegisterDepot("LeaderboardIntervals", m_LeaderboardIntervals = updated.m_LeaderboardIntervals);
			if (updated.m_LeaderboardEvents.IsValid()) RegisterDepot("LeaderboardEvents", m_LeaderboardEvents = updated.m_LeaderboardEvents);
			if (updated.m_EventTicketItems.IsValid()) RegisterDepot("EventTicketItems", m_EventTicketItems = updated.m_EventTicketItems);
			if (updated.m_LocalNotifications.IsValid()) RegisterDepot("LocalNotifications", m_LocalNotifications = updated.m_LocalNotifications);
			// The last depot is handled the same way. Any depot added to the constructor needs its
			// own line in this list to be refreshed.
			if (updated.m_LocalNotificationEvents.IsValid()) RegisterDepot("LocalNotificationEvents", m_LocalNotificationEvents = updated.m_LocalNotificationEvents);
			// This returns true once the store passed both checks, even if no depot was valid and
			// nothing was taken over.
			return true;
		}
	}
}
