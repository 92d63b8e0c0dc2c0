/*
 * Wraps one collection event's reference data (event, tier data set, art, reward distributor,
 * schedule) and turns a player's point total into tier, mountain and progress figures. Tiers are
 * grouped into mountains of tiersPerMountain consecutive tier numbers, and most progress queries
 * start from GetTier, which picks the tier the player is working toward. AddItems is the write
 * path: it converts held collection items into event currency in one inventory transaction. It
 * then logs analytics, posts to user and club leaderboards, feeds goals, grants rewards for tiers
 * passed and saves the inventory. Timing comes from the EventSchedule, with distribution ending
 * RewardCutoffDays before the schedule's end.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Leaderboards;
using System;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Events.Collections
{
	public class CollectionEvent : IEvent
	{
		private RDCollectionEvent m_event;
		private RDCollectionEventData m_dataSet;
		private RDCollectionEventArt m_art;
		private RDRewardDistributor m_rewardDistributor;
		private RDLeaderboardConfig m_leaderboardConfig;
		private EventSchedule m_schedule;

		protected CasualDataStoreController m_casualDataStoreController;

		/// <summary>
		/// Injected check that reports whether the named asset bundle is ready; IsResourceActive
		/// calls it with assetBundle, so it must be set before that is used.
		/// </summary>
		protected Func<string, bool> m_checkBundleCompleteFunc;

		private List<RDCollectionEventData.CollectionEventTier> generatedTiers;

		/// <summary>
		/// Returned by GetResourceType to label this kind of resource.
		/// </summary>
		public static string resourceType = "CollectionEvent";

		public CollectionEvent(RDCollectionEvent evt, RDCollectionEventData dataSet, RDCollectionEventArt art, RDRewardDistributor rewardDistributor, RDLeaderboardConfig leaderboardConfig, EventSchedule schedule, Func<string, bool> checkBundleComplete, CasualDataStoreController casualDataStoreController)
		{
			m_event = evt;
			m_dataSet = dataSet;
			m_art = art;
			m_rewardDistributor = rewardDistributor;
			m_leaderboardConfig = leaderboardConfig;
			m_schedule = schedule;
			m_checkBundleCompleteFunc = checkBundleComplete;
			m_casualDataStoreController = casualDataStoreController;
		}

		/** Naive divider **/
		public bool hasLeaderboard { get { return !string.IsNullOrEmpty (m_event.leaderboardConfig); } }
		public bool showDynamicPopup { get { return m_event.showDynamicPopup; } }

		// Art data
		public string adventurePathBingusBody { get { return m_art.adventurePathBingusBody; } }
		public string adventurePathRoad { get { return m_art.adventurePathRoad; } }
		public string builderBaseImagePath { get { return m_art.builderBaseImagePath; } }
		public string adventurePathDetail { get { return m_art.adventurePathRoadDetail; } }
		public string StageShortcut { get { return m_art.stageShortcut; } }

		public string rewardTabImage { get { return m_art.rewardTabImage; } }

		public string backgroundImage { get { return m_art.backgroundImage; } }

		public string currencyDisplayName { get { return m_art.currencyDisplayName; } }

		public string displayName { get { return m_art.displayName; } }

		public string popupWindow { get { return m_art.popupWindow; } }

		public string collectibleBackgroundImage { get { return m_art.collectibleBackgroundImage; } }

		public string viewPrefab { get { return m_art.viewPrefab; } }

		public List<string> mountainImages { get { return m_art.mountainImages; } }

		public string mountainName { get { return m_art.mountainName; } }

		public string reference { get { return m_event.reference; } }

		public int RewardCutoffDays { get { return m_event.RewardCutoffDays; } }

		public string assetBundle { get { return m_art.assetBundle; } }

		/// <summary>
		/// Looked up from the data store on every access, by the event's collectionItem reference,
		/// which RDCollectionEvent.PostProcessData fills with the event reference when left empty;
		/// the base store data is cast, so it must be a CasualDataStoreModel.
		/// </summary>
		public RDCollectionItem collectionItem { get { return ((CasualDataStoreModel)m_casualDataStoreController.GetBaseStoreData()).CollectionItems.Get(m_event.collectionItem); } }

		public string collectionURLImage { get { return m_event.collectionURLImage; } }

		public string currency { get { return m_art.currency; } }

		public bool showRewards { get { return m_art.showRewards; } }

		public float rewardScaleFactor { get { return m_event.rewardScaleFactor; } }

		public float dauberRewardFraction { get { return m_event.dauberRewardFraction; } }

		// The dauber among the current mountain's tier rewards, kept once CollectionEvents finds it.
		public string foundFragmentDauber;

		public bool useScale { get { return m_dataSet.useScale; } }

		public int tiersPerMountain { get { return m_dataSet.tiersPerMountain; } }

		/// <summary>
		/// While the schedule is active, distribution stops RewardCutoffDays before its end, so
		/// with the default of 1 it ends one day before EndTime; otherwise DateTime.MinValue is
		/// returned, which makes IsDistributionActive false for any time.
		/// </summary>
		public DateTime distributorEnd { get {
				if (m_schedule.IsActive ()) {
					return m_schedule.EndTime ().AddDays (-m_event.RewardCutoffDays);
				} else {
					return DateTime.MinValue;
				}
			} 
		}

		public string notificationReference { get { return m_event.localNotificationReference; } }

		protected string leaderboardConfig { get { return m_event.leaderboardConfig; } }
		protected string clubLeaderboardLayer { get { return m_event.clubLeaderboardLayer; } }

		public DateTime GetNotificationTime()
		{
			// Fires localNotificationTimeOffset minutes after the schedule start, 60 by default.
			return ResourceStartTime ().AddMinutes (m_event.localNotificationTimeOffset);
		}

		/** End naive divider **/

		public string GetIconReference()
		{
			return m_art.hudIconReference;
		}

		public int GetDisplayPriority()
		{
			return 1;
		}

		public int GetTotalNumberOfTiers()
		{
			// A data set with no tier list reports 0 tiers.
			List<RDCollectionEventData.CollectionEventTier> tierSet = GetTiers ();
			if (tierSet == null)
				return 0;
			return tierSet.Count;
		}

		public bool InsertTemporarySchedule(DateTime startTime, DateTime endTime)
		{
			return m_schedule.InsertTemporaryTimeSlot (startTime, endTime);
		}

		protected List<RDCollectionEventData.CollectionEventTier> GetTiers()
		{
			return m_dataSet.tiers;
		}

		public string GetEventNameWithIteration()
		{
			// Gives "x_itr3" for reference "x" in schedule iteration 3; AddItems uses it as the
			// transaction source and analytics event name, so points and rewards are tagged per
			// iteration.
			return m_event.reference + "_itr" + m_schedule.GetCurrentIteration ();
		}

		public RDCollectionEventData.CollectionEventTier GetTierByNumber(int tierNumber)
		{
			// Linear search; null when no tier has that number, which GetTierCost turns into
			// int.MaxValue.
			foreach (var tierData in GetTiers()) {
				if (tierData.TierNumber == tierNumber) {
					return tierData;
				}
			}
			return null;
		}

		public string GetStageIcon()
		{
			return m_rewardDistributor.stageBoosterIcon;
		}

		public bool IsActiveForMode(string modeReference, DateTime currentTime)
		{
			// Needs both the distribution window and a positive point multiplier for the mode from
			// the reward distributor.
			if (!IsDistributionActive (currentTime))
				return false;

			return GetPointsPerCherryForMode (modeReference) > 0f;
		}

		public float GetPointsPerCherryForMode(string modeReference)
		{
			return m_rewardDistributor.GetModePointMultiplier(modeReference);
		}

		public RDRewardDistributor GetRewardDistributor()
		{
			return m_rewardDistributor;
		}

		public int GetLastTierNumber()
		{
			List<RDCollectionEventData.CollectionEventTier> tierInfo = GetTiers ();
			// The last list entry has the highest TierNumber because the data set sorts tiers on
			// load; an empty tier list throws here.
			RDCollectionEventData.CollectionEventTier lastTier = tierInfo [tierInfo.Count - 1];
			return lastTier.TierNumber;
		}

		/// <summary>
		/// Returns the tier being worked toward: the first tier in list order whose scaled cost
		/// exceeds currentPoints, or the last tier once every cost is reached. A candidate must
		/// have a smaller amountRequired than the current pick, so with rising amounts a later tier
		/// never replaces an earlier one. With costs 10, 20, 30 and 15 points: tier 0 costs 10, not
		/// above 15; tier 1 costs 20 and is picked; tier 2 is skipped. With 40 points the last tier
		/// stays. Needs at least one tier.
		/// </summary>
		public RDCollectionEventData.CollectionEventTier GetTier(int currentPoints)
		{
			List<RDCollectionEventData.CollectionEventTier> tierInfo = GetTiers ();
			RDCollectionEventData.CollectionEventTier lastTier = tierInfo [tierInfo.Count - 1];

			foreach (var tierData in GetTiers()) {
				if (tierData.amountRequired < lastTier.amountRequired) {
					int cost = GetTierCost (tierData);

					if (cost > currentPoints) {
						lastTier = tierData;
					}
				}
			}

			return lastTier;
		}

		public int TotalPointsRequired()
		{
			// Largest scaled cost over all tiers, 0 when there are none.
			int largest = 0;
			foreach (var tier in GetTiers()) {
				int cost = GetTierCost (tier);
				if (largest < cost)
					largest = cost;
			}
			return largest;
		}

		/// <summary>
		/// True only when the points reach every tier's cost; an empty tier list counts as
		/// complete.
		/// </summary>
		public bool IsComplete(int currentPoints)
		{
			foreach (var tierData in GetTiers()) {
				if (currentPoints < GetTierCost (tierData))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Scales amountRequired by the event's pointsScaleFactor and truncates, so 25 × 1.5 = 37.5
		/// gives 37; a null tier costs int.MaxValue, which no point total reaches.
		/// </summary>
		public int GetTierCost(RDCollectionEventData.CollectionEventTier tierData)
		{
			if (tierData != null)
				return (int)(tierData.amountRequired * m_event.pointsScaleFactor);
			return int.MaxValue;
		}

		/// <summary>
		/// Same formula looked up by tier number; an unknown number yields int.MaxValue.
		/// </summary>
		public int GetTierCost(int tierNumber)
		{
			foreach (var tierData in GetTiers()) {
				if (tierData.TierNumber == tierNumber) {
					return (int)(tierData.amountRequired * m_event.pointsScaleFactor);
				}
			}
			return int.MaxValue;
		}

		public RewardGroup GetRewardForTier(int tierNumber)
		{
			CasualDataStoreModel dataStore = m_casualDataStoreController.GetBaseStoreData() as CasualDataStoreModel;

			// A per-tier override in the event takes precedence; if its reward group is not found,
			// the tier's own group is tried, and null is returned when neither resolves.
			if (m_event.tierRewardOverrides != null && m_event.tierRewardOverrides.ContainsKey(tierNumber)) {
				RDRewardGroup overrideReward = dataStore.RewardGroups.Get (m_event.tierRewardOverrides [tierNumber]);
				if (overrideReward != null)
					return overrideReward.ConvertToRewardGroup ();
			}

			foreach (var tierData in GetTiers()) {
				if (tierData.TierNumber == tierNumber) {
					RDRewardGroup tierReward = dataStore.RewardGroups.Get (tierData.rewardGroup);
					if (tierReward != null)
						return tierReward.ConvertToRewardGroup ();
				}
			}
			return null;
		}

		public int GetNumberOfMountains()
		{
			// Integer division drops leftover tiers, so 10 tiers at 4 per mountain gives 2;
			// tiersPerMountain must be nonzero.
			return GetTiers ().Count / m_dataSet.tiersPerMountain;
		}

		public float GetTierCompletionPercentage(int currentPoints)
		{
			RDCollectionEventData.CollectionEventTier currentTier = GetTier (currentPoints);
			// Share of the mountain covered by tiers before the current one: tier 5 at 4 per
			// mountain gives 1.25 % 1 = 0.25, and the first tier of each mountain gives 0.
			return ((float)currentTier.TierNumber / (float)m_dataSet.tiersPerMountain) % 1f;
		}

		public float GetPercentageIntoTier(int currentPoints)
		{
			RDCollectionEventData.CollectionEventTier currentTier = GetTier (currentPoints);

			// The tier starts at the previous tier's cost, or 0 for tier 0. With costs 10, 20, 30,
			// three tiers per mountain and 15 points: current tier 1 starts at 10, 5 of 10 points
			// gives 0.5, divided by 3 gives about 0.167 of the mountain.
			int lastPointCount;
			if (currentTier.TierNumber > 0)
				lastPointCount = GetTierCost (GetTierByNumber (currentTier.TierNumber - 1));
			else
				lastPointCount = 0;

			int pointsIntoTier = currentPoints - lastPointCount;
			float percentageIntoNextTier = (float)pointsIntoTier / (float)(GetTierCost (currentTier) - lastPointCount);

			return percentageIntoNextTier / (float)tiersPerMountain;
		}

		public float GetPercentageIntoMountain(int currentPoints)
		{
			float tierPercent = GetTierCompletionPercentage (currentPoints);
			float pointPercent = GetPercentageIntoTier (currentPoints);

			// Continuing the example, 1/3 plus 0.167 gives 0.5; clamping holds the result between
			// 0 and 1.
			return Mathf.Clamp(tierPercent + pointPercent, 0f, 1f);
		}

		public RDCollectionEventData.CollectionEventTier GetCurrentFinalTier(int currentPoints)
		{
			return GetFinalTierInMountain (GetCurrentMountain (currentPoints)); 
		}

		/// <summary>
		/// Highest-numbered tier among that mountain's tiers, or null if the mountain has none.
		/// </summary>
		public RDCollectionEventData.CollectionEventTier GetFinalTierInMountain(int mountainNumber)
		{
			var finalTier = (RDCollectionEventData.CollectionEventTier)null;
			var tierSet = GetTierSet (mountainNumber);
			foreach (var tier in tierSet) {
				if (finalTier == null || finalTier.TierNumber < tier.TierNumber) {
					finalTier = tier;
				}
			}
			return finalTier;
		}

		/// <summary>
		/// Takes a point total, not a mountain number, and returns the lowest-numbered tier of the
		/// mountain that total falls in; null if that mountain has no tiers.
		/// </summary>
		public RDCollectionEventData.CollectionEventTier GetFirstTierInMountain(int currentPoints)
		{
			var firstTier = (RDCollectionEventData.CollectionEventTier)null;
			var tierSet = GetCurrentTierSet (currentPoints);
			foreach (var tier in tierSet) {
				if (firstTier == null || firstTier.TierNumber > tier.TierNumber) {
					firstTier = tier;
				}
			}
			return firstTier;
		}

		public int GetCurrentMountain(int currentPoints)
		{
			int tierNumber = GetTier (currentPoints).TierNumber;
			return GetMountainNumberForTier (tierNumber);
		}

		public int GetMountainNumberForTier(int tierNumber)
		{
			// Tier 5 at 4 per mountain is mountain 1, and GetTierNumberInMountain gives 5 % 4 = 1
			// as its place; AddItems puts both into reward transaction names.
			return (int)Mathf.Floor ((float)tierNumber / (float)m_dataSet.tiersPerMountain);
		}

		public int GetTierNumberInMountain(int tierNumber)
		{
			return tierNumber % m_dataSet.tiersPerMountain;
		}

		public void ClearOldIterationItems(InventoryController inventoryController)
		{
			ClearOldIterationItems (GetIteration(), inventoryController);
		}

		public void ClearOldIterationItems(int currentIteration, InventoryController inventoryController)
		{
			if (inventoryController == null) {
				Debug.LogError ("Collections tried to access Inventory out of order!");
				return;
			}

			// A reset happens when the item's stored iteration differs from the current schedule
			// iteration. If the stored value equals the event's legacy iteration field, the item
			// is only relabeled to the current iteration and nothing is cleared; any other
			// mismatch, including an empty value, relabels the item and then clears it and the
			// currency.
			bool currencyWasReset = false;

			CollectionItem collectionItem = inventoryController.GetItem<CollectionItem>(this.collectionItem.reference);

			if (collectionItem == null) {
				Debug.Log("Error missing item definition for: " + this.collectionItem.reference); 
			}
			else
			{
				bool shouldClearCurrency = false;
				string iteration = string.Empty;

				if (collectionItem != null) {

					iteration = collectionItem.collection_iteration;

					if (string.IsNullOrEmpty (iteration) || iteration != currentIteration.ToString ()) {

						if (iteration != GetLegacyIteration ().ToString ()) {
							currencyWasReset = true;
							shouldClearCurrency = true;
							collectionItem.SetIteration (currentIteration.ToString ());
						} else {
							collectionItem.SetIteration (currentIteration.ToString ());
						}

					}

				}

				if (shouldClearCurrency) {
					inventoryController.ClearItem (collectionItem.m_reference, "collection_event_rollover", "delete_old_iteration_items");
				}
			}

			// The currency is cleared only when the item branch found a reset, so a missing item
			// definition clears nothing.
			if (currencyWasReset) {
				inventoryController.ClearItem (currency, "collection_event_rollover", "delete_old_iteration_");
			}
		}

		/// <summary>
		/// The event's fixed iteration field, used only by ClearOldIterationItems to relabel rather
		/// than clear matching items.
		/// </summary>
		private int GetLegacyIteration()
		{
			return m_event.iteration;
		}

		/// <summary>
		/// The schedule's iteration, used to tag transactions and to detect rollover.
		/// </summary>
		public int GetIteration()
		{
			return m_schedule.GetCurrentIteration ();
		}

		/// <summary>
		/// True when the player holds at least one collection item that AddItems has not yet
		/// converted.
		/// </summary>
		public bool PlayerHasUnredeemedItems(InventoryController inventory)
		{
			int count = inventory.QuantityOfItem (this.collectionItem.reference);
			if (count <= 0)
				return false;

			return true;
		}

		/// <summary>
		/// Each held item is worth one point in AddItems, so the count is the value.
		/// </summary>
		public int GetUnredeemedItemValue(InventoryController inventory)
		{
			CasualDataStoreModel dataStore = m_casualDataStoreController.GetBaseStoreData() as CasualDataStoreModel;
			int count = inventory.QuantityOfItem (this.collectionItem.reference);
			return count;
		}

		/// <summary>
		/// Collection items convert one for one into event currency, capped at maximumItems. The
		/// tier is read before and after a single debit-and-credit transaction so rewards can be
		/// granted for tiers passed. The currency entry is written even when no items move, and the
		/// inventory is saved at the end whether or not rewards are granted.
		/// </summary>
		public void AddItems(int maximumItems, Action<List<Reward>> onRewardsGranted, InventoryController inventory, bool autoGrant = true)
		{
			CasualDataStoreModel dataStore = m_casualDataStoreController.GetBaseStoreData() as CasualDataStoreModel;

			Dictionary<string, int> currencyTransactions = new Dictionary<string, int> ();

			int originalPoints = inventory.QuantityOfItem(m_art.currency);

			// figure out the current tier before adding points
			int currentTierNumber = GetTier(originalPoints).TierNumber;

			int addedPoints = 0;
			int itemCount = inventory.QuantityOfItem (collectionItem.reference);

			// With 12 items and maximumItems 10, 10 items are debited and 10 points credited; with
			// 7 items all 7 move.
			if (itemCount > 0) {
				if (addedPoints + itemCount >= maximumItems) {
					int remainingItems = maximumItems - addedPoints;
					int itemsToUse = Mathf.CeilToInt (remainingItems);
					addedPoints += itemsToUse;
					currencyTransactions [collectionItem.reference] = -itemsToUse;
				} else {
					addedPoints += itemCount;
					currencyTransactions [collectionItem.reference] = -itemCount;
				}
			}

			currencyTransactions [m_art.currency] = addedPoints;
			inventory.Transaction (currencyTransactions, GetEventNameWithIteration(), "redeem_collectibles");

			// figure out the current tier
			RDCollectionEventData.CollectionEventTier currentTier = GetTier(originalPoints + addedPoints);
			int newTierNumber = currentTier.TierNumber;

			// Analytics are skipped when the game has no analytics controller.
			if (CasualGame.Get ().m_analogController != null) {
				Dictionary<string, object> payload = new Dictionary<string, object> ();
				payload.Add ("event_name", GetEventNameWithIteration());
				payload.Add ("start_tier", currentTierNumber);
				payload.Add ("final_tier", newTierNumber);

				CasualGame.Get ().m_analogController.LogGenericEvent ("collection_event", "tier_progress", payload);
			}

			if (addedPoints > 0)
			{
				PostToLeaderboards (addedPoints);
			}

			// increment collection goals
			IncrementCollectionItemGoals(addedPoints);

			if (autoGrant) {
				List<Reward> rewards = new List<Reward> ();
				// GetTier returns the tier being worked toward, so every tier from the old one up
				// to, but not including, the new one was just completed; moving from tier 1 to
				// tier 3 grants tiers 1 and 2, each in its own transaction.
				for (int i = currentTierNumber; i < newTierNumber; i++) {

					Dictionary<string, int> transactions = new Dictionary<string, int> ();
					var tierRewards = GetScaledTierRewards (i, inventory);
					foreach (var tierReward in tierRewards) {
						if (!transactions.ContainsKey (tierReward.ItemName))
							transactions.Add (tierReward.ItemName, 0);

						transactions [tierReward.ItemName] += tierReward.GetQuantity ();
					}
					inventory.Transaction (transactions, GetEventNameWithIteration(), reference + "_mountain" + GetMountainNumberForTier (i) + "_tier" + GetTierNumberInMountain (i));
					rewards.AddRange (tierRewards);
				}

				// check the situation where the player completes the last tier but has enough points to go past it
				if (newTierNumber == GetLastTierNumber ()) {
					int finalTierPoints = GetTierCost (currentTier);

					// GetTier keeps returning the last tier after its cost is met, so the loop
					// never grants it; it is granted here only on the call where points first
					// cross its cost. With a cost of 30, 25 points plus 10 grants it; a later call
					// starting at 35 does not.
					if (originalPoints < finalTierPoints && originalPoints + addedPoints >= finalTierPoints) {

						Dictionary<string, int> transactions = new Dictionary<string, int> ();
						var tierRewards = GetScaledTierRewards (newTierNumber, inventory);
						foreach (var tierReward in tierRewards) {
							if (!transactions.ContainsKey (tierReward.ItemName))
								transactions.Add (tierReward.ItemName, 0);

							transactions [tierReward.ItemName] += tierReward.GetQuantity ();
						}
						inventory.Transaction (transactions, GetEventNameWithIteration(), reference + "_mountain" + GetMountainNumberForTier (newTierNumber) + "_tier" + GetTierNumberInMountain (newTierNumber));
						rewards.AddRange (tierRewards);
					}
				}

				// The callback receives every granted reward, possibly an empty list; it is not
				// called when autoGrant is false.
				if (onRewardsGranted != null) {
					onRewardsGranted (rewards);
				}
			}

			inventory.Save ();
		}

		/*
		 * Leaderboard Code
		 */

		public bool AreLeaderboardsAvailable()
		{
			// Requires a configured leaderboard and the leaderboards service letting this user
			// post to it.
			return hasLeaderboard && CasualGame.Get ().m_leaderboards.CanUserPostEvent (GetUserLeaderboardData ());
		}

		public bool HasClubLeaderboards()
		{
			// Needs a club layer reference and the club collection leaderboard feature flag on.
			return !string.IsNullOrEmpty (clubLeaderboardLayer) && CasualGame.Get ().m_features.GetValue (CollectionEvents.CLUB_COLLECTION_LEADERBOARD_FEATURE);
		}

		public void GetUserLeaderboard(Action<Leaderboard> onComplete)
		{
			LeaderboardConfig config = GetUserLeaderboardData ();

			// With no user leaderboard configured, onComplete is never called.
			if (config == null)
				return; 

			CasualGame.Get ().m_leaderboards.GetLeaderboardData (config, CasualGame.Get ().GetUserID (), true, delegate(Leaderboard leaderboard) {

				// always invoke the call back, because the leaderboard event will still load for the tournament even if we fail.
				onComplete(leaderboard);
				return;
			});
		}
			
		/// <summary>
		/// Fetches the root and child club boards one after the other and reports them as [root,
		/// child]; any failure reports null instead of a partial list, and a null callback does
		/// nothing.
		/// </summary>
		public void GetClubLeaderboards(Action<List<Leaderboard>> onComplete)
		{
			if (onComplete == null)
				return;

			if (!HasClubLeaderboards ()) {
				onComplete (null);
				return;
			}

			List<Leaderboard> leaderboards = new List<Leaderboard> ();

			GetPrimaryClubLeaderboard (delegate(Leaderboard rootLayer) {
				if (rootLayer == null) {
					onComplete (null);
					return;
				}

				leaderboards.Add (rootLayer);

				GetSecondaryClubLeaderboard (delegate(Leaderboard childLayer) {
					if (childLayer == null) {
						onComplete (null);
						return;
					}

					leaderboards.Add (childLayer);
					onComplete (leaderboards);
				});
			});
		}

		/// <summary>
		/// Needs both club boards; only the child board is returned, carrying the root board's
		/// rewards and a message showing the root board's own score.
		/// </summary>
		public void GetV1HackyClubLeaderboards(Action<List<Leaderboard>> onComplete)
		{
			GetClubLeaderboards (delegate(List<Leaderboard> leaderboards) {

				if (leaderboards == null || leaderboards.Count < 2) {
					onComplete (null);
				} else {
					// we can't mix leaderboards, so we have to override the second one
					// with the data of the first one.
					leaderboards[1].OverrideRewards(leaderboards[0]);
					leaderboards[1].SetCustomMessage("Total Club Points: " + leaderboards[0].self.score);

					onComplete(new List<Leaderboard>() { leaderboards[1] });
				}
			});
		}

		protected void GetPrimaryClubLeaderboard (Action<Leaderboard> onComplete)
		{
			// Each call issues its own layer query, so GetClubLeaderboards makes two.
			GetClubLeaderboardLayers (delegate(LeaderboardLayer rootLayer) {
				if (rootLayer != null) {
					rootLayer.GetLeaderboard (onComplete);
				} else if (onComplete != null) {
					onComplete (null);
				}
			});
		}

		protected void GetSecondaryClubLeaderboard (Action<Leaderboard> onComplete)
		{
			GetClubLeaderboardLayers (delegate(LeaderboardLayer rootLayer) {
				if (rootLayer != null) {
					rootLayer.GetChildLeaderboard (onComplete);
				} else if (onComplete != null) {
					onComplete (null);
				}
			});
		}

		protected void GetClubLeaderboardLayers (Action<LeaderboardLayer> onComplete)
		{
			// A null callback returns before any query is made.
			if (onComplete == null)
				return;

			// Passes the club layer reference, the event reference, the board title and
			// description text, and a LeaderboardEvent tied to this schedule.
			CasualGame.Get ().m_leaderboardLayers.QueryLayers (
				clubLeaderboardLayer, 
				m_event.reference, 
				"Club Points", 
				"Each member of the club will receive the prize when the event ends. The prize payout will be based on how many collection points the club has earned.",
				GetLeaderboardEvent(),
				onComplete);
		}

		protected LeaderboardConfig GetUserLeaderboardData()
		{
			if (!hasLeaderboard)
				return null;

			// Null when the event has no leaderboard config; otherwise the config's dataType is
			// set to the currency display name before it is returned.
			var config = CasualGame.Get ().m_leaderboardConfigs.Get (m_event.leaderboardConfig, m_event.reference, GetLeaderboardEvent ());
			config.dataType = currencyDisplayName;
			return config;
		}
			
		protected void PostToLeaderboards(int points)
		{
			// Post to user board, but don't both waiting for it if we are doing a club board
			var userSubmissionLeaderboardConfig = GetUserLeaderboardData ();
			if (userSubmissionLeaderboardConfig != null) {
				CasualGame.Get ().m_leaderboards.PostEvent (userSubmissionLeaderboardConfig, CasualGame.Get ().GetUserID (), points, null);
			}
				
			if (HasClubLeaderboards ()) {
				GetClubLeaderboardLayers (delegate(LeaderboardLayer rootLayer) {
					if (rootLayer == null)
						return;
					
					// Club points go to the root layer only if this user may post to that layer's
					// config.
					if (CanUserPostLeaderboardEvent (rootLayer.m_leaderboardConfig)) {
						rootLayer.PostEvent (points);
					}
				});
			}
				
		}

		protected bool CanUserPostLeaderboardEvent(LeaderboardConfig config)
		{
			return config != null && CasualGame.Get().m_leaderboards.CanUserPostEvent (config);
		}

		protected LeaderboardEvent GetLeaderboardEvent()
		{
			return new LeaderboardEvent (m_event.reference, m_schedule);
		}

		protected void IncrementCollectionItemGoals(int itemsAdded)
		{
			var scoreboardController = CasualGame.Get ().m_scoreboardEventController;
			var goalsController = CasualGame.Get().m_goals;
			// A negative id disables the goal event; -1 is used when there is no goals controller,
			// which also blocks dispatch.
			int collectionGoalEventId = goalsController != null ? goalsController.CollectionItemAddGoalEvent : -1;

			bool sendGoalEvent = scoreboardController != null
				&& goalsController != null
				&& !(collectionGoalEventId < 0); // disabled goals event id

			if (sendGoalEvent && itemsAdded > 0)
				scoreboardController.DispatchEvent (collectionGoalEventId, itemsAdded);
		}
			
		private List<Reward> GetScaledTierRewards(int tierNumber, InventoryController inventory)
		{
			List<Reward> scaledRewards = new List<Reward> ();
			RewardGroup rewardGroup = GetRewardForTier (tierNumber);
			if (rewardGroup == null)
				return scaledRewards;
			
			var rewards = rewardGroup.GetRewards(inventory);
			if (rewards != null)
			{
				foreach (var reward in rewards) {
					float rewardScaleFactor = 1f;

					if (reward.IsScalable)
						rewardScaleFactor = m_event.rewardScaleFactor;

					Reward scaledReward = reward.Clone ();
					// Each reward is cloned, scalable ones are multiplied by the event's
					// rewardScaleFactor and truncated, and min and max are set equal so the
					// quantity is fixed: 5 at 1.5 gives 7. A tier with no reward group yields an
					// empty list.
					scaledReward.QuantityMax = scaledReward.QuantityMin = (int)(reward.GetQuantity () * rewardScaleFactor);
					scaledRewards.Add (scaledReward);
				}
			}
			return scaledRewards;
		}

		// Get all the tiers of the given mountain
		public List<RDCollectionEventData.CollectionEventTier> GetTierSet(int mountainNumber)
		{
			List<RDCollectionEventData.CollectionEventTier> tierSet = new List<RDCollectionEventData.CollectionEventTier> ();
			// Mountain 1 at 4 per mountain holds tier numbers 4 through 7: the start is inclusive
			// and the limit exclusive.
			int start = mountainNumber * m_dataSet.tiersPerMountain;
			int limit = (mountainNumber + 1) * m_dataSet.tiersPerMountain;

			foreach (var tierData in GetTiers ()) {
				if (tierData.TierNumber >= start && tierData.TierNumber < limit) {
					tierSet.Add (tierData);
				}
			}
			return tierSet;
		}

		public List<RDCollectionEventData.CollectionEventTier> GetCurrentTierSet(int currentPoints)
		{
			return GetTierSet (GetCurrentMountain (currentPoints));
		}

		public bool IsActive(DateTime now)
		{
			if (!m_event.enabled)
				return false;

			if (m_schedule == null)
			{
				Debug.LogError ("Error no schedule for CollectionEvent: " + reference);
				return false;
			}

			// Both schedule bounds are inclusive; distribution uses the narrower window ending at
			// distributorEnd.
			if (now < m_schedule.StartTime () || now > m_schedule.EndTime ())
				return false;

			if (CasualGame.Get().m_features.GetValue ("enable_segmented_collections"))
			{
				// With segmentation on, every listed segment that exists must evaluate true for
				// the user profile; references that resolve to no segment are skipped, and an
				// empty list leaves the event active.
				if (m_event.userSegmentReferences != null && m_event.userSegmentReferences.Count > 0)
				{
					var userProfile = CasualGame.Get().m_userProfiler;

					for (int i = 0; i < m_event.userSegmentReferences.Count; i++)
					{
						var userSegmentRef = m_event.userSegmentReferences[i];
				
						var segment = CasualGame.Get().m_userSegments.GetUserSegment(userSegmentRef);
						if (segment == null)
							continue;

						if (!segment.Evaluates(userProfile))
							return false;
					}
				}
			}

			return true;
		}

		public bool IsDistributionActive(DateTime currentTime)
		{
			// The start is inclusive and the cutoff end exclusive.
			return currentTime >= ResourceStartTime() && currentTime < distributorEnd;
		}

		public DateTime EndTime()
		{
			return m_schedule.EndTime ();
		}

		public DateTime ResourceStartTime()
		{
			return m_schedule.StartTime ();
		}

		public DateTime ResourceEndTime()
		{
			return distributorEnd;
		}

		public bool IsResourceActive(DateTime currentTime)
		{
			// Needs the event active and its asset bundle ready according to the injected check.
			return IsActive(currentTime) && 
				m_checkBundleCompleteFunc(assetBundle);
		}

		public string GetResourceType()
		{
			return resourceType;
		}
	}
}
