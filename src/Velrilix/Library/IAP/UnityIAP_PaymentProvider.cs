/*
 * Carries out the payment provider's store steps by handing each one to BillingStore.
 * InitializeStore records whether the store opened, and that decides what IsIAPInitialized
 * reports. Purchase results, which are (paid, transaction id, receipt), are passed back unchanged
 * to the base class's purchase flow. Finishing a purchase goes to BillingStore by transaction id,
 * and a restore passes on BillingStore's pending purchases as they are.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using UnityEngine;

namespace Velrilix.Library.IAP
{
	/// <summary>
	/// The payment provider over the device's billing store.
	/// </summary>
	public class UnityIAP_PaymentProvider : VelrilixPaymentProvider
	{
		private readonly bool m_debugLogging;
		/// <summary>
		/// Only InitializeStore sets this. Until that has run, IsIAPInitialized returns false and
		/// the base class's Purchase refuses every purchase.
		/// </summary>
		private bool m_storeInitialized;

		public UnityIAP_PaymentProvider(VelrilixPayloadProvider payloadProvider,
		                                Action<VelrilixPaymentTransaction> grantTransaction,
		                                Action<WebRequest> webSend,
		                                Action<string, string, VelrilixPurchasePayload, double> logPurchaseRequest,
		                                Action<string, string, VelrilixPaymentProduct> logPurchaseFailure,
		                                Action<VelrilixPurchaseResult, VelrilixPaymentProduct, Dictionary<string, object>> logPurchaseComplete,
		                                Action<VelrilixPaymentProduct> logProviderPurchaseRequest,
		                                Action<VelrilixPaymentValidationResult, VelrilixPaymentProduct> logProviderPurchaseComplete,
		                                Func<bool> isGameReady,
		                                bool debugLogging)
			: base(payloadProvider, grantTransaction, webSend, logPurchaseRequest, logPurchaseFailure, logPurchaseComplete, logProviderPurchaseRequest, logProviderPurchaseComplete, isGameReady)
		{
			m_debugLogging = debugLogging;
		}

		public override bool IsIAPInitialized()
		{
			return m_storeInitialized;
		}

		protected override void InitializeStore(List<string> vendorIDs, Action<bool> onComplete)
		{
			// The result is stored before onComplete runs, so a callback that checks
			// IsIAPInitialized already sees the new value.
			m_storeInitialized = BillingStore.Initialize(vendorIDs);
			onComplete(m_storeInitialized);
		}

		protected override void StorePurchase(string vendorID, Action<bool, string, string> onResult)
		{
			BillingStore.Purchase(vendorID, (paid, transactionID, receipt) =>
			{
				// Logging happens only when the provider was built with debugLogging. The result
				// is passed on unchanged either way.
				if (m_debugLogging)
				{
					Debug.Log("Store purchase of " + vendorID + ": " + (paid ? "paid " + transactionID : "not paid"));
				}
				onResult(paid, transactionID, receipt);
			});
		}

		protected override void StoreFinish(string transactionID)
		{
			BillingStore.FinishPurchase(transactionID);
		}

		protected override void StoreRestore(Action<List<string[]>> onResult)
		{
			// Each array is read by index in RestorePurchases as (vendor id, transaction id,
			// receipt), so the arrays must keep that order.
			onResult(BillingStore.PendingPurchases());
		}
	}
}
