/*
 * Purchase profiler wired to game settings, dynamic sale items and features, and counted as
 * initialized only when the new_lto_system_2017 feature is on.
 */
using System;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library;
using Velrilix.Library.Inventory;

public class BPPurchaseProfiler : PurchaseProfiler
{
    private Features m_features;
    private DynamicSaleItems m_dynamicSaleItems;

    public BPPurchaseProfiler() : base()
    {
    }

    public void Initialize(Func<System.DateTime> currentTimeCallback, GameSettings gameSettings, DynamicSaleItems dynamicSaleItems, Features features, InventoryController inventory)
    {
        m_features = features;
        m_dynamicSaleItems = dynamicSaleItems;
        // Both fields are set before the base call. The sales record cap comes from
        // max_sales_records, defaulting to the current m_maxAllowableSalesRecords, and dynamic
        // sale items are looked up through their Get method.
        base.Initialize(currentTimeCallback, gameSettings.GetInt("max_sales_records", m_maxAllowableSalesRecords), inventory, m_dynamicSaleItems.Get);
    }

    public override bool IsInitialized()
    {
        return (base.IsInitialized() && m_features != null && m_dynamicSaleItems != null && m_features.GetValue("new_lto_system_2017") == true);
    }

    public override void OnDataUpdated()
    {
        base.OnDataUpdated();
        BingoPop gameController = BingoPop.Get();
        // After the base update, Initialize runs again with the game singleton's current clock,
        // settings and data.
        Initialize(gameController.m_time.UtcNow, gameController.gameSettings, gameController.dynamicSaleItems, gameController.features, gameController.Inventory);
    }
}
