/*
 * Maps inventory item names to sprite paths and display names, and turns reward lists into
 * per-item quantities for inventory transactions. Most lookups go through BingoPop.Get(). The
 * dauber controller resolves daubers, the catalogs resolve pets, powerups and daily bonus items,
 * and the inventory supplies held amounts, while fixed currencies are hard-coded in switch tables.
 * The daily bonus methods form a pipeline: the RewardGroup overload flattens rewards into
 * name/quantity pairs, and the list overload applies the cap check and merges duplicates.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using UnityEngine;

public class InventoryHelper {
    private const string FARM_CURRENCY_PATH = "Assets/Bundles/Auto/Sprites/Global/Currency/";
    private const string POWERUP_PATH = "Assets/Bundles/Auto/Sprites/Global/Powerups/";

    private static Dictionary<string, int> m_enKeyToSpriteName;

    private static Dictionary<string, int> m_enKeyToSpriteOffsetY;

    /// <summary>
    /// Any name containing "dauber" resolves through its dauber style; everything else is plain
    /// concatenation, so itemName "cash" with imageType "_big" gives "Sprites/Icons/iconcash_big".
    /// </summary>
    public static string GetIconPath(string itemName, string imageType = "") {
        if (itemName.Contains("dauber")) {
            return BingoPop.Get().dauberController.GetStyleByName(itemName, false).GetStandardImagePath();
        }
        return "Sprites/Icons/icon" + itemName + imageType;
    }

    /// <summary>
    /// Resolution runs in this order: dauber style, then the pet detail icon when useLargeImage is
    /// set, then the fixed currency table, then a linear scan of all powerups by reference, then
    /// the pet inventory icon. A name that matches none of these yields an empty string.
    /// </summary>
    public static string GetInventoryItemSpritePath(string obtainableName, bool useLargeImage = false) {
        if (obtainableName.Contains("dauber")) {
            return BingoPop.Get().dauberController.GetStyleByName(obtainableName, false).GetStandardImagePath();
        }
        if (useLargeImage) {
            var petItem = BingoPop.Get().Catalogs.GetPetItem(obtainableName);
            if (petItem != null) {
                return petItem.detailIcon;
            }
        }
        switch (obtainableName) {
        case ItemConstants.Cherries: return FARM_CURRENCY_PATH + "Cherry.png";
        case ItemConstants.Coins: return FARM_CURRENCY_PATH + "Coin.png";
        case "dailybonus": return FARM_CURRENCY_PATH + "DailyBonusIcon.png";
        case "bingo_scratcher": return FARM_CURRENCY_PATH + "iconbingo_scratcher.png";
        case ItemConstants.Xp: return FARM_CURRENCY_PATH + "XP.png";
        case ItemConstants.Postcards: return "Sprites/Icons/iconPostcards";
        case ItemConstants.Snacks: return "Assets/Bundles/Auto/Sprites/Pets/Snack.png";
        case ItemConstants.Tickets: return FARM_CURRENCY_PATH + "GachaTicket.png";
        default:
            // Without the app root there are no catalogs to search, so unknown names fall back to
            // the empty path.
            if (BingoPop.Get() == null) {
                return string.Empty;
            }
            var allPowerups = BingoPop.Get().Catalogs.GetAllPowerupItems();
            foreach (var p in allPowerups) {
                // A match builds the path from the powerup's image field, so an image value of Foo
                // gives POWERUP_PATH + "Foo.png".
                if (p.reference == obtainableName) {
                    return $"{POWERUP_PATH}{p.image}.png";
                }
            }
            var pet = BingoPop.Get().Catalogs.GetPetItem(obtainableName);
            if (pet != null) {
                return pet.inventoryIcon;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Daubers treat 0 and 1 as singular (amount &lt;= 1), while the switch cases use amount == 1,
    /// so an amount of 0 gives "Dauber" but "Cherries". Pet names come from the catalog and ignore
    /// amount, and unknown names give an empty string.
    /// </summary>
    public static string GetInventoryItemName(string obtainableName, int amount) {
        if (obtainableName.Contains("dauber")) {
            return amount <= 1 ? "Dauber" : "Daubers";
        }

        var petItem = BingoPop.Get().Catalogs.GetPetItem(obtainableName);
        if (petItem != null) {
            return petItem.display_name;
        }
        
        switch (obtainableName) {
        case ItemConstants.Cherries: return amount == 1 ? "Cherry" : "Cherries";
        case ItemConstants.Coins: return amount == 1 ? "Coin" : "Coins";
        case "dailybonus": return "Daily Bonus";
        case "bingo_scratcher": return amount == 1 ? "Scratcher" : "Scratchers";
        case ItemConstants.Xp: return "XP";
        case ItemConstants.Snacks: return amount == 1 ? "Snack" : "Snacks";
        case ItemConstants.Postcards: return amount == 1 ? "Puzzle Piece" : "Puzzle Pieces";
        case ItemConstants.Tickets: return amount == 1 ? "Ticket" : "Tickets";
        default: return string.Empty;
        }
    }

    public static Dictionary<string, int> GetDailyBonusTransactionsForRewards(RewardGroup rewardGroup) {
        var list = new List<KeyValuePair<string, int>>();
        foreach (var reward in rewardGroup.Rewards) {
            list.Add(new KeyValuePair<string, int>(reward.ItemName, reward.GetQuantity()));
        }
        return GetDailyBonusTransactionsForRewards(list);
    }
    
    /// <summary>
    /// Takes a list of rewards that can be earned from gifts or daily bonus claims and returns a 
    /// dictionary you can pass directly to the inventory to create the transactions. It contains the FINAL
    /// values that should be given to the player, taking into account capping the daily bonus.
    /// </summary>
    public static Dictionary<string, int> GetDailyBonusTransactionsForRewards(List<KeyValuePair<string, int>> rewards) {
        // Example: the pairs (tokens, 5) and (tokens, 3), plus a daily bonus item already at its
        // maxQuantity, give {tokens: 8} with the capped item left out. The cap compares only the
        // quantity already held, so an item below its max keeps its full reward amount.
        var transactions = new Dictionary<string, int>();
        for (var i = 0; i < rewards.Count; ++i) {
            var dbItem = BingoPop.Get().Catalogs.GetDailyBonusItem(rewards[i].Key);
            // If item has already maxed on this reward, don't increment in t-list
            var incrementItem = true;
            if (dbItem != null) {
                var quantity = BingoPop.Get().Inventory.QuantityOfItem(dbItem.reference);
                if (quantity >= dbItem.maxQuantity) {
                    incrementItem = false;
                }
            }
            if (incrementItem) {
                if (!transactions.ContainsKey(rewards[i].Key)) {
                    transactions.Add(rewards[i].Key, 0);
                }
                transactions[rewards[i].Key] += rewards[i].Value;
            }
        }
        return transactions;
    }

    /// <summary>
    /// The held quantity is divided by 1000 and clamped to 0..1, so 250 gives 0.25, 1500 gives 1
    /// and a negative count gives 0.
    /// </summary>
    public static float GetFishDistributionWeight(string fishName) {
        return Mathf.Clamp01(BingoPop.Get().Inventory.QuantityOfItem(fishName) / 1000.0f);
    }
}
