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
		public int amountRequired;
		public int mountain;
		public int tier;
		public string rewardGroupName;
		public bool isSequential;
		public bool giveScaledReward;

		/// <summary>
		/// Rounds up, so 10 points needed at scale 1.25 become 13.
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
			float num = progressQuantity + potentialPointsQuantity;
			// The icon shows when owned plus redeemable points would pass the current tier's
			// target, or, after completion, when unredeemed points remain and there is a
			// leaderboard.
			bool flag = !IsCollectionComplete() && GetCurrentMountainTier().GetScaledAmountRequired(this) < num;
			bool flag2 = IsCollectionComplete() && potentialPointsQuantity > 0f;
			return flag || (flag2 && hasLeaderboard);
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
		public List<CollectionRewardData> mountainRewards = new List<CollectionRewardData>();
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
		/// -1 marks unset; since only positive values are cached, a total of zero is recomputed
		/// each call.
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
			if (collectiblesRewardGroup == null)
			{
				collectiblesRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(collectiblesRewardGroupName);
			}
			return collectiblesRewardGroup;
		}

		[Obsolete]
		public string RewardItemName(int mountainNumber, int tierNumber)
		{
			// For example reference "fall", mountain 2 and tier 1 give "fall_mountain2_tier_1";
			// owning this item marks the tier as already claimed.
			return reference + "_mountain" + mountainNumber + "_tier_" + tierNumber;
		}

		[Obsolete]
		public string GetEventName()
		{
			return reference + "_itr" + iteration;
		}

		/// <summary>
		/// Converts every owned collectible into points: each is removed from the inventory and the
		/// sum of count times item points is credited to the currency.
		/// </summary>
		[Obsolete]
		public void RedeemCollectibles()
		{
			RewardGroup rewardGroup = GetRewardGroup();
			if (rewardGroup == null)
			{
				return;
			}
			string eventName = GetEventName();
			int num = 0;
			foreach (Reward reward in rewardGroup.Rewards)
			{
				int num2 = BingoPop.Get().Inventory.QuantityOfItem(reward.ItemName);
				if (num2 == 0)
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
				num += num2 * rDCollectionItem.points;
				BingoPop.Get().Inventory.Transaction(reward.ItemName, -num2, eventName, "redeem_collectibles");
			}
			BingoPop.Get().Inventory.Transaction(currency, num, eventName, "redeem_collectibles");
		}

		[Obsolete]
		public bool IsActiveByTime()
		{
			DateTime date = BingoPop.Get().m_time.UtcNow();
			// The extra second makes the end instant itself still count as active.
			if (date >= collectionStart && date < collectionEnd.AddSeconds(1.0))
			{
				return true;
			}
			return false;
		}

		[Obsolete]
		public bool ArePackagesDownloaded()
		{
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
			RewardGroup rewardGroup = GetRewardGroup();
			if (rewardGroup == null)
			{
				return 0;
			}
			int num = 0;
			foreach (Reward reward in rewardGroup.Rewards)
			{
				int num2 = BingoPop.Get().Inventory.QuantityOfItem(reward.ItemName);
				if (num2 == 0)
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
					num += num2 * rDCollectionItem.points;
				}
			}
			return num;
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
				// Picks the tier with the highest mountain, then the highest tier within it;
				// throws if mountainRewards is empty.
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
			int num = mountainNumber;
			CollectionRewardData collectionRewardData = null;
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
				if (mountainReward.mountain == num && (collectionRewardData == null || mountainReward.tier > collectionRewardData.tier))
				{
					collectionRewardData = mountainReward;
				}
			}
			return collectionRewardData;
		}

		/// <summary>
		/// Walks the tiers in list order and stops at the first one not yet reached; past the end
		/// it returns the last entry, and null for an empty list. This relies on mountainRewards
		/// being sorted ascending.
		/// </summary>
		[Obsolete]
		public CollectionRewardData GetCurrentMountainTier()
		{
			int progressQuantity = GetProgressQuantity();
			CollectionRewardData result = null;
			foreach (CollectionRewardData mountainReward in mountainRewards)
			{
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
			// Assumes mountains are numbered from 0 and the last entry holds the highest one.
			return mountainRewards[mountainRewards.Count - 1].mountain + 1;
		}

		[Obsolete]
		public float OverallProgress()
		{
			float num = GetProgressQuantity();
			float num2 = num / (float)mountainRewards[mountainRewards.Count - 1].GetScaledAmountRequired(this);
			return num2;
		}

		/// <summary>
		/// Averages per-tier fill within the current mountain, measured from the previous
		/// mountain's final target. For example, with tiers at 10 and 20 and progress 15, it gives
		/// (1 + 0.5) / 2 = 0.75.
		/// </summary>
		[Obsolete]
		public float MountainProgress()
		{
			float num = GetProgressQuantity();
			int mountain = GetCurrentMountainTier().mountain;
			float num2 = 0f;
			int num3 = 0;
			if (mountain > 0)
			{
				num3 = GetFinalMountainTier(mountain - 1).GetScaledAmountRequired(this);
				num -= (float)num3;
			}
			List<CollectionRewardData> mountainRewards = GetMountainRewards();
			for (int i = 0; i < mountainRewards.Count; i++)
			{
				int num4 = mountainRewards[i].GetScaledAmountRequired(this) - num3;
				if (num > (float)num4)
				{
					num2 += 1f;
				}
				else if (num > 0f)
				{
					num2 += num / (float)num4;
				}
				num3 = mountainRewards[i].GetScaledAmountRequired(this);
				num -= (float)num4;
			}
			num2 /= (float)mountainRewards.Count;
			return num2;
		}

		[Obsolete]
		public float TierProgress()
		{
			float num = GetProgressQuantity();
			int num2 = 0;
			int mountain = GetCurrentMountainTier().mountain;
			if (mountain > 0)
			{
				num2 = GetFinalMountainTier(mountain - 1).GetScaledAmountRequired(this);
			}
			List<CollectionRewardData> mountainRewards = GetMountainRewards();
			for (int i = 0; i < mountainRewards.Count; i++)
			{
				if (num > (float)mountainRewards[i].GetScaledAmountRequired(this))
				{
					num2 = mountainRewards[i].GetScaledAmountRequired(this);
					continue;
				}
				// Progress within the first unreached tier is measured from the previous tier's
				// target, e.g. at 15 between 10 and 20 it is 0.5.
				num -= (float)num2;
				float num3 = (float)mountainRewards[i].GetScaledAmountRequired(this) - (float)num2;
				return num / num3;
			}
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
				// Only reached tiers whose marker item is not yet owned are queued, so each tier
				// pays out once.
				if (progressQuantity < mountainReward.GetScaledAmountRequired(this))
				{
					continue;
				}
				string eventName = GetEventName();
				string text = RewardItemName(mountainReward.mountain, mountainReward.tier);
				int num = BingoPop.Get().Inventory.QuantityOfItem(text);
				if (num != 0)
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
					if (mountainReward.giveScaledReward && item.IsScalable)
					{
						scale = rewardScaleFactor;
					}
					rewardWindowQueue.AddReward(item, eventName, text, scale);
					// One tier entry per reward keeps the two queues aligned; the marker is
					// granted with each claimed reward.
					rewardWindowQueue.AddTierReward(text, eventName);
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
			// Called even when nothing was queued, so onComplete still runs at once.
			rewardWindowQueue.ShowNext(onComplete);
			return result;
		}

		/// <summary>
		/// Makes sure a fragment dauber item exists with zero progress before it is shown as a
		/// reward.
		/// </summary>
		public void TouchFragmentDauber(Reward reward)
		{
			InventoryController inventory = BingoPop.Get().Inventory;
			DauberItem dauberItem = inventory.GetItem(reward.ItemName) as DauberItem;
			if (dauberItem == null)
			{
				inventory.CreateItem(reward.ItemName);
				dauberItem = (inventory.GetItem(reward.ItemName) as DauberItem);
				inventory.SetItemTrait(reward.ItemName, DauberItem.FragmentProgressTraitKey, "0");
			}
			float num = DauberItem.LastSeenQuantity(dauberItem);
			DauberItem.SetLastSeenQuantity(dauberItem, num);
		}

		public void DoFragmentDauberAwarding(Reward reward)
		{
			InventoryController inventory = BingoPop.Get().Inventory;
			DauberItem dauberItem = inventory.GetItem(reward.ItemName) as DauberItem;
			float constructionProgress = dauberItem.GetConstructionProgress();
			float num = dauberRewardFraction;
			float num2 = constructionProgress + num;
			// Clamped so progress never passes 1, e.g. 0.75 + 0.5 is stored as 1.
			if (num2 >= DauberItem.CompleteDauberProgress)
			{
				num2 = 1f;
			}
			inventory.SetItemTrait(reward.ItemName, DauberItem.FragmentProgressTraitKey, num2.ToString());
			// A whole dauber is granted once the stored progress reaches completion.
			if (dauberItem != null && dauberItem.GetConstructionProgress() >= DauberItem.CompleteDauberProgress)
			{
				string eventName = GetEventName();
				BingoPop.Get().Inventory.Transaction(reward.ItemName, 1, reward.ItemName, eventName);
			}
		}
	}
}
