/*
 * Sale item with game-specific prefab and payment enums, which the base class receives as
 * integers, plus the rules that make a configured item usable.
 */
using System;
using Velrilix.Framework.Casual.Sales;

public class BPRDSaleItem : RDBaseSaleItem
{
    public BPSaleItemPrefabType bingoPrefabType;
    public BPSaleItemPaymentType bingoPaymentType;

    public BPRDSaleItem(){}

    public override int PrefabType()
    {
        return (int)bingoPrefabType;
    }

    public override int PaymentType()
    {
        return (int)bingoPaymentType;
    }

    /// <summary>
    /// Rejects either enum left at Invalid, an empty product list, a price of zero or less and a
    /// missing currency. Real-money items also need a vendor product ID. A background path is
    /// needed unless its source type is None. User segment references must exist but may be empty.
    /// </summary>
    public override bool IsValid()
    {
        if(productReferences == null){return false;}
        if(productReferences.Count <= 0){return false;}
        if(userSegmentReferences == null){return false;}
        if(bingoPrefabType == BPSaleItemPrefabType.Invalid){return false;}
        if(bingoPaymentType == BPSaleItemPaymentType.Invalid){return false;}
        if(bingoPaymentType == BPSaleItemPaymentType.RealMoney && string.IsNullOrEmpty(vendorProductID)){return false;}
        if(price <= 0f){return false;}
        if(string.IsNullOrEmpty(currency)){return false;}
        if(backgroundImageSourceType == ImageSourceType.Invalid){return false;}
        if(backgroundImageSourceType != ImageSourceType.None && string.IsNullOrEmpty(backgroundImageSourcePath)){return false;}

        return true;
    }
}
