/*
 * Product whose quantity can be scaled by the purchase scale that matches the player's inventory
 * level.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Inventory;

public class BPProduct : Product
{
    private Bingo.ReferenceData.PurchaseScales m_purchaseScales;
    private BPInventoryController m_inventory;

    public BPProduct(RDProduct productData, BPInventoryController inventory, Bingo.ReferenceData.PurchaseScales purchaseScales) : base(productData)
    {
        m_purchaseScales = purchaseScales;
        m_inventory = inventory;
    }

    public int GetProductPrefabType()
    {
        return m_productData.bingoPrefabType;
    }

    public override int GetPurchaseScaledQuantity()
    {
        var purchaseScale = m_purchaseScales.GetCurrentPurchaseScale(m_inventory.Level);

        if (m_productData.isScalable == false || purchaseScale == null)
        {
            return Quantity;
        }

        // Unscalable products, or a level with no scale, give the raw quantity; otherwise
        // Mathf.RoundToInt rounds halves to even, e.g. 10 at 1.25 gives 12.5, then 12.
        return Mathf.RoundToInt(Quantity * purchaseScale.GetMultiplier(ItemName));
    }
}
