/*
 * Computes the daily cherry bonus, paid out as the tokens item. A player earns one cherry for each
 * full timeBetweenBonuses seconds since the last claim, up to the base bonus plus extras from
 * owned bonus items. ParseUserJSON sets the refill window and the base from server data.
 * MaximumBonus recomputes the interval for the current cap on every call, and the count and
 * countdown methods read that interval, so they call MaximumBonus first. The last claim time lives
 * on the daily_bonus metadata inventory item, and ClaimDailyBonus pays out and moves it forward.
 */
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using fastJSON;
using Velrilix.Library.Web;
using Bingo.ReferenceData;

public class DailyBonusData
{
    public double totalCompoundTime;
    public int baseDailyBonus;
    /// <summary>
    /// Seconds per cherry: the refill window divided by the current cap; rewritten by ParseUserJSON
    /// and by every MaximumBonus call.
    /// </summary>
    private double timeBetweenBonuses;
    private const int mc_nDefaultCompoundTime = 86400;
    private const int mc_nFastCompoundTime = 900;
    /// <summary>
    /// The server refill window is kept separately so RefreshCompoundTime can restore it after the
    /// debug fast mode.
    /// </summary>
    private int serverCompoundTime;

    private List<RDDailyBonusItem> bonusItems;

    public DailyBonusData()
    {
        serverCompoundTime = mc_nDefaultCompoundTime;
    }

    /// <summary>
    /// Fetches the catalog list on the first call and reuses it afterwards.
    /// </summary>
    public List<RDDailyBonusItem> GetBonusItems()
    {
        if (bonusItems == null)
        {
            bonusItems = BingoPop.Get().Catalogs.GetAllDailyBonusItems();
        }
        return bonusItems;
    }

    public double GetLastDailyBonusTimeSinceEpoch()
    {
        MetadataItem metadataItem = BingoPop.Get().Inventory.GetItem<MetadataItem>("daily_bonus");

        if (metadataItem != null)
        {
            // A missing claim time, or one at or below the fixed cutoff, is reset to now, so
            // earning starts from this moment.
            if (!metadataItem.LastClaimTime().HasValue || metadataItem.LastClaimTime() <= 1356998400)
                metadataItem.SetLastClaimedAt(BingoPop.Get().m_time.UnixSecondsSinceEpoch());

            return metadataItem.LastClaimTime().Value;
        }

        return ItemConstants.DateUnset;
    }

    /// <summary>
    /// With no daily_bonus item, the elapsed time equals the default window, so with that window
    /// every cherry counts as earned.
    /// </summary>
    public double TimeSinceLastDailyBonus()
    {
        double lastDailyBonusTime = GetLastDailyBonusTimeSinceEpoch();
        if (lastDailyBonusTime == ItemConstants.DateUnset)
        {
            return mc_nDefaultCompoundTime;
        }
        else
        {
            double secondsSinceLastBonus = BingoPop.Get().m_time.UnixSecondsSinceEpoch() - lastDailyBonusTime;
            return secondsSinceLastBonus;
        }
    }

    /// <summary>
    /// base_bonus must be present, or the lookup throws, and the debug fast refill overrides the
    /// window to 900 seconds. Example: a window of 86400 and a base of 8 give 10800 seconds per
    /// cherry.
    /// </summary>
    public void ParseUserJSON(Dictionary<string, object> node)
    {
        if (node.ContainsKey("total_compound_time"))
        {
            totalCompoundTime = Convert.ToDouble(node["total_compound_time"].ToString());
            serverCompoundTime = Convert.ToInt32(totalCompoundTime);
        }
        else
        {
            totalCompoundTime = mc_nDefaultCompoundTime;
        }

        if (BingoPop.Get().BingoEnvironment.DebugFastCherryRefill)
        {
            totalCompoundTime = mc_nFastCompoundTime;
        }

        baseDailyBonus = Convert.ToInt32(node["base_bonus"]);
        timeBetweenBonuses = totalCompoundTime / baseDailyBonus;
    }

    /// <summary>
    /// Each bonus item the player holds at least one of adds the summed quantities of its reward
    /// group. An item counts once however many are held, and items whose reward group is not found
    /// are skipped.
    /// </summary>
    int CalculateAdditionalDailyBonus()
    {
        BPInventoryController inventory = BingoPop.Get().Inventory;
        if (inventory != null)
        {
            int totalAmount = 0;
            List<RDDailyBonusItem> items = GetBonusItems();
            foreach (RDDailyBonusItem bonusItem in items)
            {
                if (inventory.QuantityOfItem(bonusItem.reference) > 0)
                {
                    RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(bonusItem.rewardGroupName);
                    if (rewardGroup == null)
                    {
                        continue;
                    }

                    // A reward group has many rewards, each with a quantity.
                    // If there's more than one reward in a group, we must respect the drop table chance.
                    // I don't know how to actually respect that so I'm assuming the drop table
                    // will be constructed such that there's only one reward per group.
                    foreach (var reward in rewardGroup.Rewards)
                    {
                        totalAmount += reward.GetQuantity();
                    }
                }
            }
            return totalAmount;
        }
 
        return 0;
    }

    public int MaximumBonus()
    {
        // Side effect: spreads the same window over the larger cap, so 86400 seconds with a base
        // of 8 plus 4 extra gives 7200 seconds per cherry.
        int maxBonus = baseDailyBonus + CalculateAdditionalDailyBonus();
        timeBetweenBonuses = totalCompoundTime / maxBonus;
        return maxBonus;
    }

    public void RefreshCompoundTime()
    {
        if (BingoPop.Get().BingoEnvironment.DebugFastCherryRefill)
        {
            totalCompoundTime = mc_nFastCompoundTime;
        }
        else
        {
            totalCompoundTime = serverCompoundTime;
        }
    }

    public int GetNumberOfCherriesAvailable()
    {
        int maxBonus = MaximumBonus();

        if (maxBonus > 0)
        {
            TimeSinceLastDailyBonus();
            if (timeBetweenBonuses > 0)
            {
                // Counts whole intervals elapsed, capped at the maximum: with 10800-second
                // intervals and 25000 seconds elapsed, 2.31 truncates to 2.
                return Math.Min((int)CherryIntervalsSinceLastBonus(), maxBonus);
            }
        }
        return 0;
    }

    public float CherryIntervalsSinceLastBonus()
    {
        double secSinceDailyBonus = TimeSinceLastDailyBonus();
        double intervalsSinceBonus = secSinceDailyBonus / timeBetweenBonuses;
        return (float)intervalsSinceBonus;
    }

    public double GetTimeLeftUntilMaxBonus()
    {
        int cherriesAvailable = GetNumberOfCherriesAvailable();
        int maxCherries = MaximumBonus();
        if (cherriesAvailable < maxCherries)
        {
            double timeLeftUntilNextBonus = GetTimeLeftUntilNextBonus();
            if (cherriesAvailable == (maxCherries - 1))
            {
                return timeLeftUntilNextBonus;
            }
            else
            {
                // Time to the next cherry plus one full interval for each cherry after it: a cap
                // of 8, 2 held, 7400 seconds to the next and 10800 per cherry give 7400 + 5 ×
                // 10800 = 61400.
                return (timeLeftUntilNextBonus + (timeBetweenBonuses * (maxCherries - (cherriesAvailable + 1))));
            }
        }

        return -1; // max bonus already reached
    }

    public double GetTimeLeftUntilNextBonus()
    {
        double secSinceDailyBonus = TimeSinceLastDailyBonus();
        double timeLeftUntilNextBonus = 0;

        if (timeBetweenBonuses >= 1)
        {
            // Takes the remainder of the current interval after truncating both values to whole
            // seconds: 25000 seconds elapsed with 10800-second intervals is 3400 into the
            // interval, so 7400 remain.
            timeLeftUntilNextBonus = timeBetweenBonuses - ((long)secSinceDailyBonus % (long)timeBetweenBonuses);
        }
        else
        {
            timeLeftUntilNextBonus = timeBetweenBonuses;
        }

        return timeLeftUntilNextBonus;
    }

    public bool ClaimDailyBonus()
    {
        // The claim is refused, returning false, when the app clock is not accurate or the
        // metadata item is missing.
        if (!BingoPop.Get().m_time.IsTimeAccurate()) return false;
        if (BingoPop.Get().Inventory.GetItem<MetadataItem>("daily_bonus") == null) return false;
        int cherriesAvailable = BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable();

        int newUnixBonusDate = Convert.ToInt32(BingoPop.Get().m_time.UnixSecondsSinceEpoch());

        //don't let them claim all of the "extra" time after they reach max bonuses
        if (cherriesAvailable < BingoPop.Get().userController.dailyBonusData.MaximumBonus())
        {
            // Below the cap, the claim time advances by whole intervals only and keeps the partial
            // one: claimed at T, now T+25000, and 2 cherries at 10800 seconds give T+21600, so
            // 3400 seconds carry over. At the cap, the claim time becomes now.
            double seconds = cherriesAvailable * BingoPop.Get().userController.dailyBonusData.timeBetweenBonuses;
            newUnixBonusDate = Convert.ToInt32(seconds + BingoPop.Get().userController.dailyBonusData.GetLastDailyBonusTimeSinceEpoch());
        }

        int numCollected = GetNumberOfCherriesAvailable();
        BingoPop.Get().Inventory.Transaction("tokens", numCollected, "daily_bonus", "claim_daily_bonus");

        int maxBonus = MaximumBonus();
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("collected", numCollected);
        analyticsParams.Add("max", maxBonus);
        // Percent of the cap filled, using fractional intervals capped at the maximum.
        analyticsParams.Add("percent", ((Math.Min(CherryIntervalsSinceLastBonus(), maxBonus) / maxBonus) * 100));
        BingoPop.Get().m_analogController.LogGenericEvent("daily_bonus_report", "collected", analyticsParams);

        // The claim time is written only after the payout and analytics, because the counts above
        // read the old value.
        MetadataItem metadataItem = BingoPop.Get().Inventory.GetItem<MetadataItem>("daily_bonus");
        metadataItem.SetLastClaimedAt(newUnixBonusDate);

        BingoPop.Get().Inventory.ForceSendInventory();
        return true;
    }
}
