// Stands in for the device's billing store (Google Play / Amazon in-app billing, behind Unity IAP): it lists
// the products it is asked for, none of them bought. Every purchase is answered as not paid and a restore finds
// nothing, unless a test's own call (PayNextPurchase) has said the next purchase of a product is paid.
using System.Collections.Generic;
using Newtonsoft.Json;

public static class BillingStore
{
	static readonly List<string> s_products = new List<string>();
	static readonly HashSet<string> s_payNext = new HashSet<string>();
	static readonly List<string[]> s_unfinished = new List<string[]>();
	static int s_lastTransaction;

	public static bool IsInitialized { get; private set; }

	// Lists the products asked for; the store is ready once it has.
	public static bool Initialize(List<string> vendorIDs)
	{
		foreach (string vendorID in vendorIDs)
		{
			if (!s_products.Contains(vendorID))
			{
				s_products.Add(vendorID);
			}
		}
		IsInitialized = true;
		return true;
	}

	// Answers (paid, transaction id, receipt). Not paid, with no transaction, unless a test paid for it.
	public static void Purchase(string vendorID, System.Action<bool, string, string> onResult)
	{
		if (!IsInitialized || !s_products.Contains(vendorID) || !s_payNext.Remove(vendorID))
		{
			UnityEngine.Debug.Log("BillingStore: purchase of " + vendorID + " not paid");
			onResult(false, null, null);
			return;
		}
		string transactionID = "billing-stand-in-" + (++s_lastTransaction);
		string receipt = JsonConvert.SerializeObject(new Dictionary<string, string> { { "Store", "BillingStandIn" }, { "ProductId", vendorID }, { "TransactionID", transactionID } });
		s_unfinished.Add(new string[] { vendorID, transactionID, receipt });
		onResult(true, transactionID, receipt);
	}

	// The paid purchases not yet finished: (vendor id, transaction id, receipt) each.
	public static List<string[]> PendingPurchases()
	{
		return new List<string[]>(s_unfinished);
	}

	// Called once a paid purchase has been granted, so a restore no longer returns it.
	public static void FinishPurchase(string transactionID)
	{
		s_unfinished.RemoveAll(purchase => purchase[1] == transactionID);
	}

	// For tests only: the next purchase of this product is paid.
	public static void PayNextPurchase(string vendorID)
	{
		s_payNext.Add(vendorID);
	}
}
