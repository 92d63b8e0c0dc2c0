using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.PopInventory;

public class SpecialObjectStageConfig {
  public int m_collectiblesPerCard;
  public int m_collectiblesRequired;
  public bool m_betUnlockedBait = false;
  public string m_specialObjectItemPayoutSetName = "fish";
  public string m_specialObjectStarTierSetName = "stage25";
  public string m_specialObjectBaitSetName = "fish";
  public string m_baitTitleText = "Bait";
  public string m_summaryName = string.Empty;
  public string m_summaryNamePlural = string.Empty;
  public string m_measurementText = string.Empty;
  public string m_uncaughtText = string.Empty;
  public string m_specialObjectSummaryCardImage = "Assets/Bundles/Auto/Sprites/GoneFishin/Collection/summaryCard.png";
  public string m_payoutImage = string.Empty;
  public List<SpecialObjectBait> m_baits = new List<SpecialObjectBait>();
  public Dictionary<string, List<SpecialObjectItemPayout>> m_itemPayouts =
    new Dictionary<string, List<SpecialObjectItemPayout>>();
  public List<SpecialObjectStarTier> m_starTiers = new List<SpecialObjectStarTier>();

  /// <summary>
  /// The bait with a type.
  /// </summary>
  /// <returns>The bait with type.</returns>
  /// <param name="type">Type.</param>
  public SpecialObjectBait BaitWithType(string type) {
    for (int index = 0; index < m_baits.Count; index++) {
      if (m_baits[index].m_type == type) {
        return m_baits[index];
      }
    }
    return null;
  }

  public List<SpecialObjectItemPayout> GetItemPayoutsForRarity(string rarityType) {
    if (m_itemPayouts.ContainsKey(rarityType)) {
      return m_itemPayouts[rarityType];
    }
    return null;
  }

  /// <summary>
  /// Gives the payout associated with a catalog special object item's value
  /// </summary>
  /// <returns>The item payout for item.</returns>
  /// <param name="item">Item.</param>
  public SpecialObjectItemPayout GetItemPayoutForItem(RDSpecialObjectItem item, float starValue) {
    SpecialObjectItemPayout payoutItem = null;
    // Throws if no payouts are configured for the item's rarity; the lookup is not guarded the way
    // GetItemPayoutsForRarity is.
    List<SpecialObjectItemPayout> payoutItems = m_itemPayouts[item.m_rarityType];

    // Payouts are expected in ascending m_maxValue order; the first one whose maximum exceeds the
    // value wins, and null is returned when the value reaches every maximum.
    for (int index = 0; index < payoutItems.Count; index++) {
      if (payoutItems[index].m_rarityType == item.m_rarityType &&
          starValue < payoutItems[index].m_maxValue) {
        payoutItem = payoutItems[index];
        break;
      }
    }
    return payoutItem;
  }

  public int GetStarCount() {
    int starCount = 0;
    // Only items from the first bait are counted, so every bait is expected to share the same item
    // pool.
    List<RDSpecialObjectItem> specialObjectItems = GetSpecialObjectItems();
    InventoryController inventory = null;

    if (BingoPop.Get() != null) {
      inventory = BingoPop.Get().Inventory;
    } else {
      return 0;
    }

    foreach (RDSpecialObjectItem item in specialObjectItems) {
      Velrilix.Library.Inventory.Item invItem;
      // Items the player has not caught add no stars.
      bool hasItem = inventory.HasItem(item.reference);

      if (hasItem) {
        invItem = inventory.GetItem(item.reference);

        SpecialObjectItem itemWeHave = invItem as SpecialObjectItem;
        if (itemWeHave != null) {
          float val = itemWeHave.m_starValue;
          starCount += GetStarCountFromValue(val, item.m_rarityType);
        }
      }
    } //END foreach (RDSpecialObjectItem item in specialObjectItems) {
    return starCount;
  }

  public int GetMaxStarCount() {
    if (m_starTiers.Count > 0) {
      int idx = m_starTiers.Count - 1;
      // The last tier is treated as the highest, so tiers must be ordered by ascending
      // m_starsForReward.
      return m_starTiers[idx].m_starsForReward;
    } else {
      return 0;
    }
  }

  /// <summary>
  /// Returns the item reward tier for the current star count
  /// </summary>
  /// <returns>The reward level for star count.</returns>
  /// <param name="_starCount">Star count.</param>
  public int GetRewardLevelForStarCount(int _starCount) {
    int tierIndex = -1;
    for (int i = 0; i < m_starTiers.Count; i++) {
      if (_starCount < m_starTiers[i].m_starsForReward) {
        tierIndex = i;
        break;
      }
    }

    if (tierIndex == -1) {
      tierIndex = m_starTiers.Count - 1;
    }
    return tierIndex;
  }

  public int GetStarCountFromValue(float weight, string rarity) {
    // A rarity with no payout list yields null here.
    List<SpecialObjectItemPayout> payouts = GetItemPayoutsForRarity(rarity);

    // A zero or negative value, or a missing or empty payout list, scores no stars.
    if (weight <= 0 || payouts == null || payouts.Count == 0) {
      return 0;
    }
    for (int i = 0; i < payouts.Count; i++) {
      if (weight < payouts[i].m_maxValue) {
        return payouts[i].m_starRating;
      }
    }
    // Values at or above every maximum get the top rating instead of nothing, unlike
    // GetItemPayoutForItem.
    return payouts[payouts.Count - 1].m_starRating;
  }

  public List<RDSpecialObjectItem> GetSpecialObjectItems() {
    if (m_baits.Count > 0) {
      return m_baits[0].GetAllSpecialObjectItems();
    }
    return new List<RDSpecialObjectItem>();
  }

  /// <summary>
  /// Given a list of items this will go through them and assign
  /// them to a list within a dictionary within their proper key.
  /// </summary>
  /// <returns>Items sorted by rarity.</returns>
  /// <param name="items">Items to sort.</param>
  public Dictionary<string, List<RDSpecialObjectItem>> ItemsSortedByRarity(List<RDSpecialObjectItem> items) {
    Dictionary<string, List<RDSpecialObjectItem>> sortedItems = new Dictionary<string, List<RDSpecialObjectItem>>();

    for (int i = 0; i < items.Count; i++) {
      if (!sortedItems.ContainsKey(items[i].m_rarityType)) {
        sortedItems.Add(items[i].m_rarityType, new List<RDSpecialObjectItem>());
      }
      sortedItems[items[i].m_rarityType].Add(items[i]);
    }

    return sortedItems;
  }
}
