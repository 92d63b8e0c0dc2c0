/*
 * Resolves sale item reference records into BPSaleItem objects. It wires in products, user
 * segments, store items, payment and purchase-profiling services and an online check. m_SaleItems
 * stays null until OnDataUpdated has run, and Initialize must supply the dependencies before
 * GetSale is called. GetSale returns null while the "new_lto_system_2017" flag is off, when the
 * record is missing or invalid, or when any referenced segment cannot be found.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.ReferenceData;
using Bingo.ReferenceData;
using Velrilix.Library.IAP;
using Velrilix.Framework.Casual;
using System;

/// <summary>
/// Reference data wrapper for accessing sale item data.
/// </summary>
public class SaleItems : DepotController<BPDataStoreController>, SaleItemController
{
    public SaleItems(BPDataStoreController controller)
        : base(controller)
        {}

    /// <summary>
    /// Cached entity, refreshed on every data update rather than read through on each access.
    /// </summary>
    DepotEntity<RDSaleItem> m_SaleItems;

    public override void OnDataUpdated()
    {
        base.OnDataUpdated();
        // Runs after the base update so the cache points at the newly loaded data.
        m_SaleItems = m_dataStoreController.Data.M25_SaleItems;
    }

    #region SaleItemController

    VelrilixPaymentProvider m_paymentProvider;
    Products m_products;
    UserSegments m_userSegments;
    PurchaseProfiler m_purchaseProfiler;
    Features m_features;
    StoreItems m_storeItems;
    /// <summary>
    /// Passed through to each sale item, which can query connectivity when it needs to.
    /// </summary>
    Func<bool> m_isOnlineCallback;

    public void Initialize(VelrilixPaymentProvider paymentProvider, Products products, UserSegments userSegments, PurchaseProfiler purchaseProfiler, Features features, StoreItems storeItems, Func<bool> isOnlineCallback)
    {
        m_paymentProvider = paymentProvider;
        m_products = products;
        m_userSegments = userSegments;
        m_purchaseProfiler = purchaseProfiler;
        m_features = features;
        m_storeItems = storeItems;
        m_isOnlineCallback = isOnlineCallback;
    }

    public SaleItem Get(string reference)
    {
        return GetSale(reference);
    }
    #endregion

    public BPSaleItem GetSale(string reference)
    {
        // Only currecnty used for the lto product. If this branch is accessed erroneously before its features are loaded things go wrong hav extra check for now.
        if (!m_features.GetValue("new_lto_system_2017"))
        {
            return null;
        }
        RDSaleItem rd = m_SaleItems.Get(reference);
        if (rd == null || !rd.IsValid())
        {
            return null;
        }
        var segments = new List<RDUserSegment>();
        // Every referenced segment must resolve. One missing segment makes the whole sale
        // unavailable instead of being skipped. An empty reference list gives an empty segment
        // list.
        foreach (string segmentReference in rd.userSegmentReferences)
        {
            RDUserSegment segment = m_userSegments.GetUserSegment(segmentReference);
            if(segment == null)
            {
                return null;
            }
            segments.Add(segment);
        }
        // Each call builds a new BPSaleItem that shares the injected services and the resolved
        // segments.
        return new BPSaleItem(rd, m_products, segments, m_storeItems, m_paymentProvider, m_purchaseProfiler, m_isOnlineCallback);
    }
}
