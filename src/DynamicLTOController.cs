/*
 * Coordinates dynamic limited-time offers. LoadContent looks up the offer data source, and each
 * data update prunes old iteration items from the current offers. seenLTO tracks which offer
 * records have already been seen. A real-money purchase resolves the store's vendor product id and
 * runs the payment provider behind a pending window; on success it posts an accept request to the
 * server, and a failure or cancel reports false to the caller. Initialize must run before seenLTO,
 * and LoadContent must run before OnDataUpdated or UpdateBankedItems, because those calls use the
 * fields these methods set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using fastJSON;

using UnityEngine;

using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Core.Web;
using Velrilix.Library.NetworkData;
using Velrilix.Library.IAP;
using Velrilix.Library.Analytics;

public class DynamicLTOController : VelrilixController {

	/// <summary>
	/// Maps an offer id to the record ids that seenLTO has already met; it is kept in memory for
	/// this controller only.
	/// </summary>
	public Dictionary<int,List<int>> ltoToRecords = null;
	public NDDynamicLimitedOffer m_ltos = null;

	public override void Initialize() {

		base.Initialize();
		ltoToRecords = new Dictionary<int,List<int>>();
	}
	
	public override void LoadContent() {
		
		base.LoadContent();
		
		m_ltos = BingoPop.Get().networkDataController.GetDataSource((int)NetworkDataRef.nd_dynamic_limited_offer) as NDDynamicLimitedOffer;
		
	}
	
	public override void OnDataUpdated() {
		
		base.OnDataUpdated();
		
		foreach (DynamicLimitedOfferData offerData in m_ltos.getCurrentOffers()) {
			offerData.DeleteOldIterationItems();
		}

	}

	/// <summary>
	/// Reports whether the pair was seen before and records it if not, so the first call for offer
	/// 5, record 12 returns false and every later call returns true.
	/// </summary>
	public bool seenLTO(int ltoID, int recordID) {
		if (ltoToRecords.ContainsKey(ltoID)) {
			if (ltoToRecords[ltoID].Contains(recordID)) {
				return true;
			} else {
				ltoToRecords[ltoID].Add(recordID);
				return false;
			}
		} else {
			ltoToRecords.Add(ltoID, new List<int>());
			ltoToRecords[ltoID] = new List<int>(){recordID};
			return false;
		}
	}

	public void AcceptOffer(DynamicLimitedOfferData offer, Action<bool> completion)
	{
		var requestData = new Dictionary<string, object> {
			{ "user_id", BingoPop.Get().userController.UserID },
			{ "dynamic_limited_offers_id", offer.id }
		};

		// Posts to the user's accept endpoint. On failure it logs the request error when a request
		// object is present and shows the error window, and in every case it then calls completion
		// so the caller learns the outcome.
		VelrilixWebController.Get().Send(string.Format("/users/{0}/accept_dynamic_offer", BingoPop.Get().userController.UserID), VelrilixRequestType.POST, requestData, 
		delegate(bool success, VelrilixRequest request){
			if(!success){
				if(request != null){
					Debug.Log("request failed " + request.m_Www.error + " url " + request.m_Url);
				}
				ShowPurchaseError();
			}

			completion(success);
		}, null);
	}

	const string mc_sErrorKey = "BP#Sorry, something went wrong,\\nplease try again.";

	private GenericWindowView ShowPurchaseError()
	{
		var errorWindow = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
		errorWindow.Setup(mc_sErrorKey,
			"Sprites/Dialogs/Modals/somethingWentWrong",
			false,
			"BP#Ok");
		errorWindow.SetAutoCloseOnConfirm(true);
		errorWindow.Show();

		return errorWindow;
	}

	public void DoBuyVirtualCurrency(DynamicLimitedOfferData offer, Action<bool> callback)
	{
		Debug.LogWarning("LTO Virtual currencies were so grossly done I've just killed them.");
	}

	public void DoBuyRealMoney(DynamicLimitedOfferData offer, Action<bool> callback)
	{
		// Translate product_id into vendor_product_id
		string vendorId = offer.productRefName;
		
		var storeData = BingoPop.Get().networkDataController.GetDataSource((int)NetworkDataRef.nd_stores) as NDStores;
		var storeItem = storeData.GetStoreProductByRefName(offer.productRefName);
		// When no store product matches, the offer's own ref name is sent to the payment provider
		// as the vendor id.
		if (storeItem != null)
		{
			vendorId = storeItem.vendorProductId;
		}

		// The pending window stays up until the provider's callback hides it, and only then is the
		// result handled.
		var purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);
		BingoPop.Get().m_paymentProvider.Purchase(
			vendorId,
			offer.rewardGroupName,
			(VelrilixPurchaseResult result, VelrilixPaymentProduct purchasedProduct) => 
		{ 
			if (purchasePendingWindow != null)
			{
				purchasePendingWindow.Hide(0f);
			}

			OnPurchaseComplete(result, offer, callback);
		});
	}

	private void OnPurchaseComplete(VelrilixPurchaseResult result, 
		DynamicLimitedOfferData offerData,
		Action<bool> onComplete)
	{
		// The result window is shown for every outcome. Success hands off to AcceptOffer, whose
		// server reply then answers onComplete. Failed and Cancelled answer false at once, and any
		// other result leaves onComplete uncalled.
		GenericWindowView.ShowTransactionResult(result);
		
		switch(result) 
		{
			case VelrilixPurchaseResult.Success:
				AcceptOffer(offerData, onComplete);
				break;
			case VelrilixPurchaseResult.Failed:
			case VelrilixPurchaseResult.Cancelled:
				if (onComplete != null)
				{
					onComplete(false);
				}
				break;
		}
	}

	public void UpdateBankedItems(string itemName, int quantity)
	{
		// Passes the banked item update to each offer that getCurrentOffers returns, which means
		// active offers whose end is still ahead.
		foreach (DynamicLimitedOfferData offerData in m_ltos.getCurrentOffers()) {
			offerData.UpdateBankedItem(itemName, quantity);
		}
	}
}
