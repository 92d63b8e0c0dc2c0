/*
 * Serializable collection data for a collectibles event kept in the game's inventory. Reward tiers
 * are grouped into mountains, and each tier unlocks when the progress item's quantity reaches a
 * threshold scaled by pointsScaleFactor. Held items of the collectibles reward group convert to
 * points in the currency item at their catalog value. RedeemPrizes queues the reward groups of
 * tiers that are reached but whose marker item is not yet held. The progress queries walk
 * mountainRewards in stored order and expect it sorted by mountain, then tier, with rising
 * thresholds. Dauber rewards given as fractions build up a fragment progress trait until a whole
 * dauber is granted.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Bingo.ReferenceData;
using Bingo.Util;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Library.PopInventory;

namespace Bingo.Deprecated
{
	[Serializable]
	public class CollectionRewardData
	{
		public string setName;
		/// <summary>
		/// Threshold before scaling, compared with the player's whole progress quantity, not with
		/// the progress inside one mountain.
		/// </summary>
		public int amountRequired;
		public int mountain;
		public int tier;
		public string rewardGroupName;
		public bool isSequential;
		public bool giveScaledReward;

		/// <summary>
		/// Rounds up, so 10 required at a factor of 1.25 gives 12.5 and becomes 13; a factor of
		/// zero makes every tier need zero.
		/// </summary>
		public int GetScaledAmountRequired(CollectionData collection)
		{
			return Mathf.CeilToInt((float)amountRequired * collection.pointsScaleFactor);
		}
	}

	[Serializable]
	public class ClassicCollectionData : CollectionData
	{
		public string displayName;
		public string mountainName;
		public string currencyDisplayName;
		[Obsolete("remove this and only use mountain images.  Requires back end update and data migration")]
		public string mountainImage;
		public string rewardTabImage;
		public string collectibleBackgroundImage;
		public string visualizerPath;
		public string adventurePathRoad;
		public string adventurePathDetail;
		public string adventurePathBingusBody;
		public List<string> mountainImages;
		public bool showRewards = true;

		public override bool ShouldShowNotificationIcon()
		{
			float progressQuantity = GetProgressQuantity();
			float potentialPointsQuantity = GetPotentialPointsQuantity();
			float pointsWithRedeemable = progressQuantity + potentialPointsQuantity;
			// Example: at a tier needing 100, with 80 progress and 30 points of held collectibles,
			// the sum 110 exceeds 100 and the icon shows; a sum of exactly 100 does not.
			bool passesCurrentTier = !IsCollectionComplete() && GetCurrentMountainTier().GetScaledAmountRequired(this) < pointsWithRedeemable;
			bool hasPointsAfterCompletion = IsCollectionComplete() && potentialPointsQuantity > 0f;
			// After completion, the icon shows only for leftover collectibles, and only in a
			// collection with a leaderboard.
			return passesCurrentTier || (hasPointsAfterCompletion && hasLeaderboard);
		}

		public override string GetCollectionViewPrefabPath()
		{
			return GlobalCollectionView.WindowPrefab;
		}
	}

	[Serializable]
	public class CollectionData
	{
		public string reference = string.Empty;
		public string currency = string.Empty;
		[Obsolete]
		public string progressItemName = string.Empty;
		public string collectiblesRewardGroupName = string.Empty;
		public string bundle = string.Empty;
		public string backgroundImage = string.Empty;
		public string hudImage = string.Empty;
		public string popupWindow = string.Empty;
		/// <summary>
		/// Read in stored order by the tier and progress lookups, which take the list as sorted by
		/// mountain, then tier, with rising thresholds.
		/// </summary>
		public List<CollectionRewardData> mountainRewards = new List<CollectionRewardData>();
		/// <summary>
		/// Share of a dauber that each dauber reward grants; below 1, the reward goes through the
		/// fragment path.
		/// </summary>
		public float dauberRewardFraction = 1f;
		public float rewardScaleFactor;
		public float pointsScaleFactor;
		public int iteration;
		public float leaderboardRewardScale;
		public DateTime collectionStart;
		public DateTime collectionEnd;
		public DateTime distributorStart;
		public DateTime distributorEnd;
		public string foundFragmentDauber;
		public bool hasLeaderboard;
		public string stageShortcut;
		/// <summary>
		/// Stays -1 until GetTotalPointsForCollection stores a result; a total of zero is never
		/// kept and is worked out again on each call.
		/// </summary>
		private int cachedPointsForCollection = -1;
		protected RewardGroup collectiblesRewardGroup;

		[Obsolete]
		public virtual bool ShouldShowNotificationIcon()
		{
			return false;
		}

		[Obsolete]
		public virtual string GetCollectionViewPrefabPath()
		{
			return string.Empty;
		}

		[Obsolete]
		protected RewardGroup GetRewardGroup()
		{
			if (string.IsNullOrEmpty(collectiblesRewardGroupName))
			{
				return null;
			}
			// Looked up once and kept; a lookup that returns null is tried again on the next call.
			if (collectiblesRewardGroup == null)
			{
				collectiblesRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(collectiblesRewardGroupName);
			}
			return collectiblesRewardGroup;
		}

		[Obsolete]
		public string RewardItemName(int mountainNumber, int tierNumber)
		{
			// Example: reference "spring", mountain 1, tier 2 gives "spring_mountain1_tier_2", the
			// marker item RedeemPrizes checks before paying a tier.
			return reference + "_mountain" + mountainNumber + "_tier_" + tierNumber;
		}

		[Obsolete]
		public string GetEventName()
		{
			// Example: reference "spring" at iteration 3 gives "spring_itr3", the event name put
			// on the transactions.
			return reference + "_itr" + iteration;
		}

		[Obsolete]
		public void RedeemCollectibles()
		{
			RewardGroup rewardGroup = GetRewardGroup();
			if (rewardGroup == null)
			{
				return;
			}
			string eventName = GetEventName();
			int redeemedPoints = 0;
			foreach (Reward reward in rewardGroup.Rewards)
			{
				int ownedQuantity = BingoPop.Get().Inventory.QuantityOfItem(reward.ItemName);
				// Items not held, or with no catalog entry, stay in the inventory and add no
				// points.
				if (ownedQuantity == 0)
				{
					continue;
				}
				RDCollectionItem rDCollectionItem = null;
				if (BingoPop.Get() != null)
				{
					rDCollectionItem = BingoPop.Get().Catalogs.GetCollectionItem(reward.ItemName);
				}
				if (rDCollectionItem == null)
				{
					continue;
				}
				redeemedPoints += ownedQuantity * rDCollectionItem.points;
				// Each held item is removed in full; the points are summed and credited to
				// currency in one transaction after the loop, even when the sum is zero.
				BingoPop.Get().Inventory.Transaction(reward.ItemName, -ownedQuantity, eventName, "redeem_collectibles");
			}
			BingoPop.Get().Inventory.Transaction(currency, redeemedPoints, eventName, "redeem_collectibles");
		}

		[Obsolete]
		public bool IsActiveByTime()
		{
			DateTime date = BingoPop.Get().m_time.UtcNow();
			// The start is inclusive and the end is extended by one second, so a date exactly at
			// collectionEnd still counts as active.
			if (date >= collectionStart && date < collectionEnd.AddSeconds(1.0))
			{
				return true;
			}
			return false;
		}

		[Obsolete]
		public bool ArePackagesDownloaded()
		{
			// With no bundle name there is nothing to check, so this reports false with a warning.
			if (string.IsNullOrEmpty(bundle))
			{
				Debug.LogWarning("ArePackagesDownloaded: Error bundle name is empty!");
				return false;
			}
			return BingoPop.Get().m_assetController.IsBundleDownloaded(bundle);
		}

		[Obsolete]
		public void DownloadPackages()
		{
			BingoPop.Get().m_assetController.DownloadAssetBundle(bundle);
		}

		[Obsolete]
		public List<CollectionRewardData> GetMountainRewards()
		{
			int mountain = GetCurrentMountainTier().mountain;
			List<CollectionRewardData> list = new List<CollectionRewardData>();
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
				if (mountainReward.mountain == mountain)
				{
					list.Add(mountainReward);
				}
			}
			list.Sort((CollectionRewardData x, CollectionRewardData y) => x.tier.CompareTo(y.tier));
			return list;
		}

		[Obsolete]
		public int GetPotentialPointsQuantity()
		{
			// Sums what RedeemCollectibles would credit, held quantity times catalog points,
			// without moving any items.
			RewardGroup rewardGroup = GetRewardGroup();
			if (rewardGroup == null)
			{
				return 0;
			}
			int potentialPoints = 0;
			foreach (Reward reward in rewardGroup.Rewards)
			{
				int ownedQuantity = BingoPop.Get().Inventory.QuantityOfItem(reward.ItemName);
				if (ownedQuantity == 0)
				{
					continue;
				}
				RDCollectionItem rDCollectionItem = null;
				if (BingoPop.Get() != null)
				{
					rDCollectionItem = BingoPop.Get().Catalogs.GetCollectionItem(reward.ItemName);
				}
				if (rDCollectionItem != null)
				{
					potentialPoints += ownedQuantity * rDCollectionItem.points;
				}
			}
			return potentialPoints;
		}

		[Obsolete]
		public int GetPointsQuantity()
		{
			return BingoPop.Get().Inventory.QuantityOfItem(currency);
		}

		[Obsolete]
		public int GetProgressQuantity()
		{
			return BingoPop.Get().Inventory.QuantityOfItem(progressItemName);
		}

		[Obsolete]
		public bool IsCollectionComplete()
		{
			int progressQuantity = GetProgressQuantity();
			return progressQuantity >= GetTotalPointsForCollection();
		}

		[Obsolete]
		public int GetTotalPointsForCollection()
		{
			if (cachedPointsForCollection > 0)
			{
				return cachedPointsForCollection;
			}
			CollectionRewardData collectionRewardData = null;
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
				// Keeps the entry with the highest mountain, then the highest tier; its scaled
				// threshold is the total. Expects at least one entry.
				if (collectionRewardData == null || collectionRewardData.mountain < mountainReward.mountain || (collectionRewardData.mountain == mountainReward.mountain && collectionRewardData.tier < mountainReward.tier))
				{
					collectionRewardData = mountainReward;
				}
			}
			cachedPointsForCollection = collectionRewardData.GetScaledAmountRequired(this);
			return cachedPointsForCollection;
		}

		[Obsolete]
		public CollectionRewardData GetFinalMountainTier(int mountainNumber)
		{
			// Null when the mountain has no entries.
			CollectionRewardData collectionRewardData = null;
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
				if (mountainReward.mountain == mountainNumber && (collectionRewardData == null || mountainReward.tier > collectionRewardData.tier))
				{
					collectionRewardData = mountainReward;
				}
			}
			return collectionRewardData;
		}

		[Obsolete]
		public CollectionRewardData GetCurrentMountainTier()
		{
			int progressQuantity = GetProgressQuantity();
			CollectionRewardData result = null;
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
				// Returns the first entry in list order whose scaled threshold is above the
				// progress. Once every threshold is reached, the last entry is kept; an empty list
				// gives null.
				result = mountainReward;
				if (progressQuantity < mountainReward.GetScaledAmountRequired(this))
				{
					break;
				}
			}
			return result;
		}

		[Obsolete]
		public int NumberOfMountains()
		{
			// Mountains count from zero, so the count is the last entry's mountain plus one, which
			// takes the last entry as the highest mountain.
			return mountainRewards[mountainRewards.Count - 1].mountain + 1;
		}

		[Obsolete]
		public float OverallProgress()
		{
			float progress = GetProgressQuantity();
			// Progress measured against the last entry's threshold; it goes above 1 once the
			// progress passes it.
			float overallProgress = progress / (float)mountainRewards[mountainRewards.Count - 1].GetScaledAmountRequired(this);
			return overallProgress;
		}

		[Obsolete]
		public float MountainProgress()
		{
			float progress = GetProgressQuantity();
			int mountain = GetCurrentMountainTier().mountain;
			float mountainProgress = 0f;
			int previousTarget = 0;
			// Progress restarts at the previous mountain's final threshold.
			if (mountain > 0)
			{
				previousTarget = GetFinalMountainTier(mountain - 1).GetScaledAmountRequired(this);
				progress -= (float)previousTarget;
			}
			List<CollectionRewardData> mountainRewards = GetMountainRewards();
			// Each tier adds 1 when passed and a fraction when part way, then the sum is averaged.
			// Example: the previous mountain ends at 100, the tiers need 150 and 200, and progress
			// is 175. That leaves 75; the first span of 50 is passed for 1, the next span of 50
			// holds 25 for 0.5, and 1.5 over 2 tiers gives 0.75.
			for (int i = 0; i < mountainRewards.Count; i++)
			{
				int tierSpan = mountainRewards[i].GetScaledAmountRequired(this) - previousTarget;
				if (progress > (float)tierSpan)
				{
					mountainProgress += 1f;
				}
				else if (progress > 0f)
				{
					mountainProgress += progress / (float)tierSpan;
				}
				previousTarget = mountainRewards[i].GetScaledAmountRequired(this);
				progress -= (float)tierSpan;
			}
			mountainProgress /= (float)mountainRewards.Count;
			return mountainProgress;
		}

		[Obsolete]
		public float TierProgress()
		{
			float progress = GetProgressQuantity();
			int previousTarget = 0;
			int mountain = GetCurrentMountainTier().mountain;
			if (mountain > 0)
			{
				previousTarget = GetFinalMountainTier(mountain - 1).GetScaledAmountRequired(this);
			}
			List<CollectionRewardData> mountainRewards = GetMountainRewards();
			for (int i = 0; i < mountainRewards.Count; i++)
			{
				// Skips tiers already passed, remembering each threshold as the start of the next
				// span.
				if (progress > (float)mountainRewards[i].GetScaledAmountRequired(this))
				{
					previousTarget = mountainRewards[i].GetScaledAmountRequired(this);
					continue;
				}
				// Example: tiers of 150 and 200 with progress 175 give (175 - 150) / 50 = 0.5.
				// Progress equal to a threshold stops at that tier and gives 1.
				progress -= (float)previousTarget;
				float tierSpan = (float)mountainRewards[i].GetScaledAmountRequired(this) - (float)previousTarget;
				return progress / tierSpan;
			}
			// Reached only when the progress is above every tier of the mountain.
			Debug.LogWarning("Tier Progress Failed");
			return 0f;
		}

		[Obsolete]
		public bool RedeemPrizes(Action onComplete = null)
		{
			int progressQuantity = GetProgressQuantity();
			Velrilix.Framework.Casual.View.RewardWindowQueue rewardWindowQueue = new Velrilix.Framework.Casual.View.RewardWindowQueue(null, BingoPop.Get().Inventory);
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
				// Tiers below their threshold, or whose marker item is already held, pay nothing.
				if (progressQuantity < mountainReward.GetScaledAmountRequired(this))
				{
					continue;
				}
				string eventName = GetEventName();
				string tierItemName = RewardItemName(mountainReward.mountain, mountainReward.tier);
				int markerQuantity = BingoPop.Get().Inventory.QuantityOfItem(tierItemName);
				if (markerQuantity != 0)
				{
					continue;
				}
				RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(mountainReward.rewardGroupName);
				List<Reward> rewards = rewardGroup.GetRewards();
				if (rewards == null)
				{
					continue;
				}
				foreach (Reward item in rewards)
				{
					float scale = 1f;
					// Scalable items of a tier marked for scaled rewards are multiplied by
					// rewardScaleFactor; all others stay at 1.
					if (mountainReward.giveScaledReward && item.IsScalable)
					{
						scale = rewardScaleFactor;
					}
					rewardWindowQueue.AddReward(item, eventName, tierItemName, scale);
					// The tier marker is queued together with each reward item of the tier.
					rewardWindowQueue.AddTierReward(tierItemName, eventName);
					// Dauber rewards given in fractions first make sure the dauber item and its
					// fragment trait exist.
					if (item.ItemName.Contains("dauber") && dauberRewardFraction < 1f)
					{
						TouchFragmentDauber(item);
					}
				}
			}
			bool result = false;
			if (rewardWindowQueue.GetRewardQueueCount() > 0)
			{
				result = true;
			}
			// The queue is shown whether or not it holds rewards; the return value tells the
			// caller whether any tier paid out.
			rewardWindowQueue.ShowNext(onComplete);
			return result;
		}

		public void TouchFragmentDauber(Reward reward)
		{
			InventoryController inventory = BingoPop.Get().Inventory;
			DauberItem dauberItem = inventory.GetItem(reward.ItemName) as DauberItem;
			if (dauberItem == null)
			{
				// A missing dauber item is created with fragment progress 0.
				inventory.CreateItem(reward.ItemName);
				dauberItem = (inventory.GetItem(reward.ItemName) as DauberItem);
				inventory.SetItemTrait(reward.ItemName, DauberItem.FragmentProgressTraitKey, "0");
			}
			float lastSeenQuantity = DauberItem.LastSeenQuantity(dauberItem);
			// Writes the item's last seen quantity back as it was read.
			DauberItem.SetLastSeenQuantity(dauberItem, lastSeenQuantity);
		}

		public void DoFragmentDauberAwarding(Reward reward)
		{
			InventoryController inventory = BingoPop.Get().Inventory;
			DauberItem dauberItem = inventory.GetItem(reward.ItemName) as DauberItem;
			float constructionProgress = dauberItem.GetConstructionProgress();
			float newProgress = constructionProgress + dauberRewardFraction;
			// Example: progress 0.75 plus a fraction of 0.25 reaches the complete value and is
			// stored as 1.
			if (newProgress >= DauberItem.CompleteDauberProgress)
			{
				newProgress = 1f;
			}
			inventory.SetItemTrait(reward.ItemName, DauberItem.FragmentProgressTraitKey, newProgress.ToString());
			// A completed fragment dauber grants one whole dauber item.
			if (dauberItem != null && dauberItem.GetConstructionProgress() >= DauberItem.CompleteDauberProgress)
			{
				string eventName = GetEventName();
				BingoPop.Get().Inventory.Transaction(reward.ItemName, 1, reward.ItemName, eventName);
			}
		}
	}
}
