/*
 * Configuration for a special-object stage. Baits distribute items, payouts per rarity map a value
 * to a star rating, and star tiers turn total stars into a reward level. GetStarCount reads owned
 * items from the first bait's item list, rates each owned item's star value and sums the ratings.
 * GetRewardLevelForStarCount then places that sum among the tiers. Payouts and star tiers are
 * walked in list order, so they are expected to be ascending by m_maxValue and m_starsForReward.
 */
using System.Collections.Generic;

using Velrilix.Library.Inventory;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Stage")]
    public class RDSpecialStageConfig: BaseEntityDocument
    {
        public int m_collectiblesPerCard;
        public int m_collectiblesRequired;
        public float itemPayoutQuantityModifier = 1.0f;
        public bool m_betUnlockedBait;
        public string m_specialObjectItemPayoutSetName 	= "fish";
        public string m_specialObjectStarTierSetName 	= "stage25";
        public string m_specialObjectBaitSetName 		= "fish";
        
        public string m_baitTitleText		  	= "Bait";
        
        public string m_summaryName 			= "";
        public string m_summaryNamePlural 		= "";
        public string m_measurementText 		= "";
        public string m_uncaughtText 			= "";
        public string m_specialObjectSummaryCardImage = "Assets/Bundles/Auto/Sprites/GoneFishin/Collection/summaryCard.png";
        public string m_payoutImage 			= "";
        
        public List<SpecialObjectDistributor> m_baits;
        public Dictionary<string, List<SpecialObjectItemPayout>> m_itemPayouts;
        public List<SpecialObjectStarTier> m_starTiers				= new List<SpecialObjectStarTier>();
	    


        /// <summary>
        /// Creates empty bait and payout collections so lookups work before any data is loaded.
        /// </summary>
        public RDSpecialStageConfig(string _refName)
        {
            reference = _refName;
			m_baits = new List<SpecialObjectDistributor>();
			m_itemPayouts = new Dictionary<string, List<SpecialObjectItemPayout>>();
        }
        
        /// <summary>
        /// Returns the first bait whose m_type equals type, or null.
        /// </summary>
        public SpecialObjectDistributor GetDistributorForType(string type)
		{
			for (int i = 0; i < m_baits.Count; i++)
			{
				if(m_baits[i].m_type == type) 
				{
					return m_baits[i];
				}
			}
			return null;
		}
        
        public List<SpecialObjectItemPayout> GetItemPayoutsForRarity(string rarityType)
		{
			if(m_itemPayouts.ContainsKey(rarityType)) 
			{
				return m_itemPayouts[rarityType];
			}
			return null;
		}

		/// <summary>
		/// Unlike GetItemPayoutsForRarity, this indexes m_itemPayouts directly, so the item's
		/// rarity must be a key. It returns the first matching payout whose m_maxValue exceeds
		/// starValue, or null when none does; there is no fallback to the last payout.
		/// </summary>
		public SpecialObjectItemPayout GetItemPayoutForItem(RDSpecialObjectItem item, float starValue)
		{
			SpecialObjectItemPayout result = null;
			List<SpecialObjectItemPayout> payouts = m_itemPayouts[item.m_rarityType];
			for (int i = 0; i < payouts.Count; i++)
			{
				if (payouts[i].m_rarityType == item.m_rarityType)
				{
					if (starValue < payouts[i].m_maxValue)
					{
						result = payouts[i];
						break;
					}
				}
			}
			return result;
		}

	    /// <summary>
	    /// Returns 0 when BingoPop.Get() returns null. Otherwise, items not held, or not resolvable
	    /// as SpecialObjectItem, add nothing to the count.
	    /// </summary>
	    public int GetStarCount()
	    {
		    int count = 0;
		    var items = GetSpecialObjectItems();
		    InventoryController inventory = null;
		    if (BingoPop.Get() != null)
		    {
				inventory = BingoPop.Get().Inventory;
		    }
		    else
		    {
			    return 0;
		    }
		    foreach (var item in items)
		    {
			    bool hasItem = inventory.QuantityOfItem(item.reference) > 0;
			    if (hasItem)
			    {
				    SpecialObjectItem specialObject = inventory.GetItem<SpecialObjectItem>(item.reference);
				    if (specialObject != null)
				    {
					    float starValue = specialObject.m_starValue;
					    count += GetStarCountFromValue(starValue, item.m_rarityType);
				    }
			    }
		    }
		    
		    return count;
	    }

		/// <summary>
		/// Reads the last tier's threshold, which is the maximum only when the tiers are ascending.
		/// Returns 0 when there are no tiers.
		/// </summary>
		public int GetMaxStarCount()
		{
			if (m_starTiers.Count > 0)
			{
				int index = m_starTiers.Count - 1;
				return m_starTiers[index].m_starsForReward;
			}
			return 0;
		}
		
		/// <summary>
		/// The level is the index of the first tier whose threshold exceeds the count, or the tier
		/// count when none does. With thresholds 5, 10 and 20, counts 3, 7 and 20 give levels 0, 1
		/// and 3.
		/// </summary>
		public int GetRewardLevelForStarCount(int _starCount)
		{
			int level = -1;
			for (int i = 0; i < m_starTiers.Count; i++)
			{
				if (_starCount < m_starTiers[i].m_starsForReward)
				{
					level = i;
					break;
				}
			}

			if (level == -1)
			{
				level = m_starTiers.Count;
			}
			
			return level;
		}
        
	    /// <summary>
	    /// A value at or above every max takes the last payout's rating. A rarity missing from the
	    /// payouts scores no stars.
	    /// </summary>
	    public int GetStarCountFromValue(float weight, string rarity)
	    {
		    List<SpecialObjectItemPayout> payouts = GetItemPayoutsForRarity(rarity);
		    if (weight <= 0.0f || payouts == null || payouts.Count == 0)
		    {
				return 0;
		    }
		    // With maxima 1, 5 and 10 and ratings 1, 2 and 3, a weight of 3 gives 2, a weight of
		    // 12 gives 3 and a weight of 0 gives 0.
		    for (int i = 0; i < payouts.Count; i++)
		    {
				if(weight < payouts[i].m_maxValue)
			    {
					return payouts[i].m_starRating;
			    }
		    }

		    return payouts[payouts.Count-1].m_starRating;
	    }
	    
	    
	    /// <summary>
	    /// Uses only the first bait's items. With no baits, a new empty list is returned.
	    /// </summary>
	    public List<RDSpecialObjectItem> GetSpecialObjectItems()
	    {
		    if (m_baits.Count > 0)
		    {
			    return m_baits[0].GetAllSpecialObjectItems();
		    }
		    return new List<RDSpecialObjectItem>();
	    }
	    
	    /// <summary>
	    /// Groups items by m_rarityType, keeping the input order within each group.
	    /// </summary>
	    public Dictionary<string, List<RDSpecialObjectItem>> ItemsSortedByRarity(List<RDSpecialObjectItem> items)
		{
			Dictionary<string, List<RDSpecialObjectItem>> result = new Dictionary<string, List<RDSpecialObjectItem>>();
			for (int i = 0; i < items.Count; i++)
			{
				if (!result.ContainsKey(items[i].m_rarityType))
				{
					result.Add(items[i].m_rarityType, new List<RDSpecialObjectItem>());
				}
				result[items[i].m_rarityType].Add(items[i]);
			}
			
			return result;
		}
    }
}
