/*
 * Sale item that logs purchase start and completion with its own reference and price, and tags its
 * purchase payload with the SaleItem purchase type.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.IAP;
using Velrilix.Library.Inventory;
using Velrilix.Library.ReferenceData;

public class BPSaleItem : SaleItem
{
    private StoreItems m_storeItems;

    public BPSaleItem(RDSaleItem saleData, ProductController productController, List<RDUserSegment> userSegments, StoreItems storeItems, VelrilixPaymentProvider paymentProvider, PurchaseProfiler purchaseProfiler, Func<bool> isOnlineCallback)
        : base(saleData, productController, userSegments, paymentProvider, purchaseProfiler, isOnlineCallback)
    {
        m_storeItems = storeItems;
    }

    protected override void LogPurchaseState(VelrilixPurchaseResult result, string customPayload)
    {
        // Starting is logged as purchase_start and every other result as purchase_complete, with
        // the lowercased result carried alongside.
        string eventName = (result == VelrilixPurchaseResult.Starting) ? "purchase_start" : "purchase_complete";
        Dictionary<string, object> parms = new Dictionary<string, object>();
        parms.Add("sale_reference", m_saleData.reference);
        parms.Add("price", m_saleData.price);
        parms.Add("custom_payload", customPayload);
        parms.Add("purchase_result", result.ToString().ToLower());
        BingoPop.Get().analytics.SendLegacyLog(EVENT_TYPE_LOGGING_KEY, eventName, parms);
    }

    protected override VelrilixPurchasePayload GetCustomPayload()
    {
        // The base payload's items and reference are kept while the type becomes SaleItem, so
        // BPPurchasePayload.GetPurchaseType later reads it back as that value.
        VelrilixPurchasePayload result = base.GetCustomPayload();
        return new BPPurchasePayload(result.items, result.reference, (int)BPPurchaseType.SaleItem);
    }
}
