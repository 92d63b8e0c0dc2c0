/*
 * Tracks a banked quantity for one dynamic sale in the traits of one shared inventory metadata
 * item, so every instance and the static methods read and write the same state. Construction takes
 * the sale's first product and resets the traits when the stored sale reference or iteration
 * differs. UpdateBankedItemQuantity adds to the stored count. The balance methods combine that
 * count with the product quantity scaled by the stored purchase scale, the bonus multiplier and a
 * threshold multiplier.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.PopInventory;
using Velrilix.Framework.Casual;

// Manage saving state of bankable items.
public class BPBankableItem
{
	public const string bankedMetadataItemName = "banked_lto_values";
	public const string saleReferenceTraitName = "banked_lto_reference";
	public const string iterationTraitName = "banked_lto_iteration";
	public const string purchaseScaleTraitName = "banked_lto_purchase_scale";
	public const string bankedItemQuantityTraitName = "banked_lto_items";
	public const string bankedItemNameTraitName = "banked_lto_item_name";

	private BaseProduct m_product;

	/// <summary>
	/// Used only by HasSufficientBankedItems as the fraction of the minimum quantity the balance
	/// must reach.
	/// </summary>
	public float accumulatedItemsThresholdMultiplier = 1.1f;

	public BPBankableItem(BPDynamicSaleItem dynamicSaleItem) 
	{
		// With no products, m_product stays null, no reset happens, and the min, max and
		// fraction-text methods return 0, 0 and null.
		if ( dynamicSaleItem.GetProducts().Count > 0 )
		{
			m_product = dynamicSaleItem.GetProducts()[0];
			DeleteOldIterationItems( dynamicSaleItem, m_product );
		}
	}

	private static BPInventoryController GetInventory()
	{
		if (BingoPop.Get() == null || BingoPop.Get().Inventory == null)
		{ 
			return null;
		}
		return BingoPop.Get().Inventory;
	}

	private static MetadataItem GetMetadataItem()
	{
		if (GetInventory() == null)
		{
			return null;
		}
		return GetInventory().FindOrCreateItem(BPBankableItem.bankedMetadataItemName) as MetadataItem;
	}

	private static string GetSaleReference()
	{
		if (GetMetadataItem() == null)
		{
			return null;
		}
		return GetMetadataItem().CustomTrait(BPBankableItem.saleReferenceTraitName) as string;
	}

	public static void UpdateBankedItemQuantity(string itemName, int delta)
	{

		if (GetMetadataItem() == null)
		{
			return;
		}

		
		// Only the stored item name counts, and negative deltas are ignored, so this path never
		// lowers the banked quantity.
		if ((GetMetadataItem().CustomTrait(BPBankableItem.bankedItemNameTraitName) as string) == itemName && delta >= 0)
		{
			int newBankedItemQuantity = delta + GetBankedQuantity();

			GetMetadataItem().SetTraitValue(BPBankableItem.bankedItemQuantityTraitName, newBankedItemQuantity.ToString());
		}
	}

	public static void ClearBankedItem(string saleReference)
	{
		// Clears only when the stored reference matches. Afterwards GetBankedQuantity parses the
		// empty trait as 0, and GetPurchaseScale also reads 0, not 1.
		if (GetSaleReference() != saleReference)
		{
			return;
		}
		

		GetMetadataItem().SetTraitValue(BPBankableItem.saleReferenceTraitName, string.Empty);
		GetMetadataItem().SetTraitValue(BPBankableItem.iterationTraitName, string.Empty);
		GetMetadataItem().SetTraitValue(BPBankableItem.bankedItemQuantityTraitName, string.Empty);
		GetMetadataItem().SetTraitValue(BPBankableItem.bankedItemNameTraitName, string.Empty);
		GetMetadataItem().SetTraitValue(BPBankableItem.purchaseScaleTraitName, string.Empty);
	}

	public string GetItemName()
	{
		if (GetMetadataItem() == null)
		{
			return null;
		}
		
		return GetMetadataItem().CustomTrait(bankedItemNameTraitName) as string;
	}

	public void DeleteOldIterationItems(BPDynamicSaleItem dynamicSaleItem, BaseProduct product)
	{
		if (GetMetadataItem() == null || GetInventory() == null)
		{
			return;
		}
		
		string saleReference = dynamicSaleItem.Reference;
		int iteration = dynamicSaleItem.GetCurrentIteration();

		float purchaseScale = 1.0f;
		if (BingoPop.Get() != null && BingoPop.Get().purchaseScales != null)
		{
			// The scale depends on the item name and the inventory level at reset time. It is
			// stored as text, so later level changes have no effect until the next reset.
			purchaseScale = BingoPop.Get().purchaseScales.GetPurchaseScaleForItem(product.ItemName, GetInventory().Level);
		}
		

		// Same sale and same iteration keep the banked count. The iteration is compared as its
		// string form.
		if(GetSaleReference() == saleReference && GetLastIteration() == iteration.ToString() )
		{
			return;
		}



		GetMetadataItem().SetTraitValue(BPBankableItem.saleReferenceTraitName, saleReference);
		GetMetadataItem().SetTraitValue(BPBankableItem.iterationTraitName, iteration.ToString());
		// Each new sale or iteration starts banking from zero.
		GetMetadataItem().SetTraitValue(BPBankableItem.bankedItemQuantityTraitName, "0");
		GetMetadataItem().SetTraitValue(BPBankableItem.purchaseScaleTraitName, purchaseScale.ToString());
		GetMetadataItem().SetTraitValue(BPBankableItem.bankedItemNameTraitName, product.ItemName);

		

	}

	public string GetLastIteration()
	{
		if (GetMetadataItem() == null)
		{
			return null;
		}

		return GetMetadataItem().CustomTrait(iterationTraitName) as string;
	}

	public static int GetBankedQuantity()
	{
		if (GetMetadataItem() == null)
		{
			return 0;
		}

		int val = 0;
		// A missing or non-numeric trait gives 0.
		string numString = (GetMetadataItem().CustomTrait(bankedItemQuantityTraitName) as string);
		if(int.TryParse(numString, out val))
		{
			return val;
		}
		return 0;
	}

	public float GetPurchaseScale()
	{
		if (GetMetadataItem() == null)
		{
			return 1.0f;
		}

		float val = 0;
		string numString = (GetMetadataItem().CustomTrait(purchaseScaleTraitName) as string);
		// Missing metadata gives 1.0, but a missing or unparsable trait gives 0.0, which makes the
		// minimum and maximum quantities 0.
		if(float.TryParse(numString, out val))
		{
			return val;
		}
		return 0.0f;
	}

	public int GetMinQuantity()
	{
		
		if (m_product == null)
		{
			return 0;
		}

		// Example: quantity 100 with stored scale 1.5 gives 150.
		return Mathf.RoundToInt(m_product.Quantity * GetPurchaseScale());
	}
	
	public int GetMaxQuantity()
	{
		if (m_product == null)
		{
			return 0;
		}
		
		// Example: minimum 150 with bonus multiplier 2 gives 300.
		return Mathf.RoundToInt(GetMinQuantity() * m_product.BonusMultiplier);
	}

	public int GetCurrentBalance()
	{
		// The banked count is capped at the max–min gap. Example: min 150, max 300 and banked 200
		// clamp to 150, giving a balance of 300.
		int clampedQuantityDelta = Mathf.Clamp(GetBankedQuantity(), 0, GetMaxQuantity() - GetMinQuantity());
		return GetMinQuantity() + clampedQuantityDelta;
	}

	public string GetBalanceFractionText()
	{
		if (m_product == null)
		{
			return null;
		}
		return string.Format("{0} / {1}", GetCurrentBalance(), GetMaxQuantity());
	}	

	public bool HasSufficientBankedItems()
	{
		// Example: min 150 and multiplier 1.1 need a balance of at least 165, i.e. 15 banked.
		return GetCurrentBalance() >= GetMinQuantity() * accumulatedItemsThresholdMultiplier;
	}

	public bool IsFull()
	{
		// Becomes true once the banked count reaches the max–min gap.
		return GetCurrentBalance() >= GetMaxQuantity();
	}
}
