/*
 * Adapts a dynamic sale to the event interface and opens its sale window. Show first checks
 * availability and reserves a sales record. It then picks a prefab path from the sale item's
 * prefab type or the parent LTO set, and instantiates, sets up and validates the view before
 * starting its download. The IEvent members map straight onto the base schedule and visibility
 * checks. Purchase logging and the payment-type rule are specialised for the wrapped sale item.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library;
using Velrilix.Library.IAP;
using Velrilix.Library.VelrilixTime;

public class BPDynamicSaleItem : DynamicSaleItem, IEvent
{
    public BPDynamicSaleItem(RDDynamicSaleItem dynamicSaleItem, EventSchedule schedule, ProductController productController, SaleItemController saleItemController, BaseUserProfiler userProfiler, PurchaseProfiler purchaseProfiler, VelrilixTimeController timeController, VelrilixPaymentProvider paymentProvider, Func<bool> isOnlineCallback)
        :base(null, productController, dynamicSaleItem, schedule, saleItemController, userProfiler, purchaseProfiler, timeController, paymentProvider, isOnlineCallback)
    {
    }

    public string GetIconReference()
    {
        // Casts the base's dynamic sale data to RDDynamicSaleItem, the type this constructor
        // passes in, to read the HUD icon reference.
        RDDynamicSaleItem dynamicSaleItem = m_dynamicSaleItemData as RDDynamicSaleItem;
        return dynamicSaleItem.hudIconReference;
    }

    public int GetDisplayPriority()
    {
        return 3;
    }

    public bool HasSurfacePoint(BPDynamicSaleItemSurfacePoint surfacePoint)
    {
        return HasSurfacePointInteger((int)surfacePoint);
    }

    public override ISaleView Show(bool enforceViewLimits, float showDelay, bool allowLTOSetOverride = true)
    {
        if (!IsAvailable()) return null;
        // Reservation comes before any prefab work, so when a record can't be reserved nothing is
        // instantiated.
        bool reserved = ReserveSalesRecord(enforceViewLimits);
        if (!reserved) return null;

        DynamicSaleItemView dynamicSalePrefab = null;
        SaleItem saleItem = GetSaleItem();
        string prefabToUse = string.Empty;

        // Only the Simple prefab type maps to a built-in path; any other type leaves the path
        // empty unless the LTO set supplies one.
        int prefabType = saleItem.GetPrefabType();
        switch (prefabType)
        {
            case (int)PrefabType.Simple:
                prefabToUse = "Prefabs/Sales/SimpleSaleablePrefab";
                break;
        }

        // A non-empty LTO set prefab path wins over the type default when overrides are allowed,
        // e.g. a Simple sale in a set with its own path loads that path instead of
        // SimpleSaleablePrefab.
        if (allowLTOSetOverride && m_parentLTOset != null && String.IsNullOrEmpty(m_parentLTOset.prefabPath) == false)
        {
            prefabToUse = m_parentLTOset.prefabPath;
        }

        if (String.IsNullOrEmpty(prefabToUse) == false)
        {
            dynamicSalePrefab = WindowController.InstantiateWindowController(prefabToUse) as DynamicSaleItemView;
        }

        if (dynamicSalePrefab == null) return null;

        dynamicSalePrefab.Setup(this, showDelay);

        // A view that fails validation after Setup is hidden with no delay and the caller gets
        // null, as if nothing was shown.
        if (dynamicSalePrefab.IsValid() == false)
        {
            dynamicSalePrefab.Hide(0f);
            return null;
        }

        dynamicSalePrefab.DownloadAndShow();

        return dynamicSalePrefab;
    }

    public DateTime ResourceStartTime()
    {
        return GetStartTime();
    }

    public DateTime ResourceEndTime()
    {
        return GetEndTime();
    }

    /// <summary>
    /// Event activity is the base visibility check at the given time, paired with the schedule
    /// start and end times above.
    /// </summary>
    public bool IsResourceActive(DateTime currentTime)
    {
        return IsVisible(currentTime);
    }

    public string GetResourceType()
    {
        return resourceType;
    }

    public override bool IsVirtualPurchase()
    {
        // Hard and soft currency sales count as virtual here; every other payment type falls back
        // to the base rule.
        BPSaleItem saleItem = GetSaleItem() as BPSaleItem;
        SaleItemPaymentType paymentForSaleItem = saleItem.GetSalePaymentType();
        if (paymentForSaleItem == SaleItemPaymentType.HardCurrency || paymentForSaleItem == SaleItemPaymentType.SoftCurrency)
        {
            return true;
        }

        return base.IsVirtualPurchase();
    }

    protected override void LogPurchaseState(VelrilixPurchaseResult result, string customPayload)
    {
        SaleItem saleItem = GetSaleItem();
        if (saleItem == null) return;

        // Any result other than Starting logs as purchase_complete, with the outcome in
        // purchase_result, e.g. Success gives purchase_complete and success.
        string eventName = (result == VelrilixPurchaseResult.Starting) ? "purchase_start" : "purchase_complete";
        Dictionary<string, object> parms = new Dictionary<string, object>();
        parms.Add("dynamic_sale_reference", m_dynamicSaleItemData.reference);
        parms.Add("dynamic_sale_duration", GetCurrentDuration());
        parms.Add("dynamic_sale_iteration", GetCurrentIteration());
        parms.Add("sale_reference", saleItem.Reference);
        parms.Add("price", saleItem.Price);
        parms.Add("custom_payload", customPayload);
        parms.Add("purchase_result", result.ToString().ToLower());
        BingoPop.Get().analytics.SendLegacyLog(EVENT_TYPE_LOGGING_KEY, eventName, parms);
    }

    public override int GetPurchaseType()
    {
        return (int)BPPurchaseType.DynamicSaleItem;
    }

    /// <summary>
    /// Static and shared by every instance; GetResourceType returns it.
    /// </summary>
    public static string resourceType = "BPDynamicSaleItem";
}
