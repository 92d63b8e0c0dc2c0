/*
 * Sends store analytics events as legacy logs in the "store" category through BingoPop's
 * analytics. The open, close and buy methods each pick an event name, and buy events add product
 * fields. LogStoreEvent copies those fields and adds store_title before sending.
 */
using System.Collections.Generic;

public static class StoreLogger
{	
	public static void LogStoreOpen(string storeTitle, string storeReference)
	{
		Dictionary<string, object> extraStoreData = new Dictionary<string, object>{
		{ "store_reference", storeReference }
		};
		LogStoreEvent(storeTitle, "store_open", extraStoreData);
	}
	
	public static void LogStoreClose(string storeTitle)
	{
		LogStoreEvent(storeTitle, "store_close");
	}
	
	public static void LogStoreBuyStart(string storeTitle, Bingo.ReferenceData.StoreItem product)
	{
		LogStoreBuyEvent(storeTitle, "store_buy_start", product);
	}

	public static void LogStoreBuyComplete(string storeTitle, bool success, Bingo.ReferenceData.StoreItem product, string storeReference)
	{
		if(success)
		{
			LogStoreBuyEvent(storeTitle, "store_buy_success", product, storeReference);
		}
		else
		{
			LogStoreBuyEvent(storeTitle, "store_buy_failed", product, storeReference);
		}
	}
	
	/// <summary>
	/// With a null product nothing is added, not even store_reference.
	/// </summary>
	private static void LogStoreBuyEvent(string storeTitle, string storeEvent, Bingo.ReferenceData.StoreItem product, string storeReference=null)
	{
		Dictionary<string, object> extraStoreData = new Dictionary<string, object>();
		if(product != null)
		{
			extraStoreData.Add("currency_cost", product.cost);
			extraStoreData.Add("price", product.cost);
			extraStoreData.Add("iap", !string.IsNullOrEmpty(product.vendorProductId));
			extraStoreData.Add("product_id", product.vendorProductId);
			extraStoreData.Add("name", product.name);
			extraStoreData.Add("product_type", product.productType.ToString());
			extraStoreData.Add("store_reference", storeReference);
			extraStoreData.Add("currency", product.currency);
			
			//add base and bonus coins and cherries
            extraStoreData.Add("base_" + product.productType.ToString(), product.quantity+product.bonus);
            // Scales quantity by the purchase-scale coinMultiplier for the player's level. For
            // example, 100 × 1.5 = 150, converted to an int.
            extraStoreData.Add("bought_"+product.productType.ToString(), System.Convert.ToInt32(product.quantity*BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level).coinMultiplier) );

			extraStoreData.Add("reward_group_name", product.rewardGroupName);
		}
		LogStoreEvent(storeTitle, storeEvent, extraStoreData);
	}
	/// <summary>
	/// Adds store_title only when the title is non-empty.
	/// </summary>
	private static void LogStoreEvent(string storeTitle, string name, Dictionary<string, object> extraStoreData=null)
	{
		Dictionary<string, object> logData = new Dictionary<string, object>();
		if (extraStoreData != null) {
            foreach (string key in extraStoreData.Keys)
                logData.Add(key, extraStoreData[key]);
        }
        if (!string.IsNullOrEmpty(storeTitle))
                logData.Add("store_title", storeTitle); 

        BingoPop.Get().analytics.SendLegacyLog("store", name, logData);
    }
}
