using System;
using System.Collections.Generic;

namespace Velrilix.Library.IAP
{
	/// <summary>
	/// Checks a purchase before it is granted. The game's validator does the check in
	/// ValidateInternal and reports with OnValidationComplete; start and end are logged. One
	/// validation runs at a time, so each answer goes to its own product; the others wait their turn.
	/// </summary>
	public abstract class VelrilixPaymentValidator
	{
		private Action<string, VelrilixPurchasePayload, string, string, bool> m_onValidationStart;
		private Action<VelrilixPaymentValidationResult, string, VelrilixPurchasePayload, string, string, bool> m_onValidationComplete;
		private VelrilixPaymentProduct m_product;
		private bool m_isRetry;
		private Action<VelrilixPaymentValidationResult> m_onComplete;
		private readonly Queue<Action> m_waiting = new Queue<Action>();

		public void Initialize(Action<string, VelrilixPurchasePayload, string, string, bool> onValidationStart,
		                       Action<VelrilixPaymentValidationResult, string, VelrilixPurchasePayload, string, string, bool> onValidationComplete)
		{
			m_onValidationStart = onValidationStart;
			m_onValidationComplete = onValidationComplete;
		}

		public void Validate(VelrilixPaymentProduct product, bool isRetry, Action<VelrilixPaymentValidationResult> onComplete)
		{
			if (m_product != null)
			{
				m_waiting.Enqueue(() => Validate(product, isRetry, onComplete));
				return;
			}
			m_product = product;
			m_isRetry = isRetry;
			m_onComplete = onComplete;
			if (m_onValidationStart != null)
			{
				m_onValidationStart(product.m_vendorID, product.m_customPayload, product.m_transactionID, product.m_receipt, isRetry);
			}
			ValidateInternal(product);
		}

		protected abstract void ValidateInternal(VelrilixPaymentProduct purchasedProduct);

		protected void OnValidationComplete(VelrilixPaymentValidationResult result)
		{
			VelrilixPaymentProduct product = m_product;
			Action<VelrilixPaymentValidationResult> onComplete = m_onComplete;
			m_product = null;
			m_onComplete = null;
			if (m_onValidationComplete != null && product != null)
			{
				m_onValidationComplete(result, product.m_vendorID, product.m_customPayload, product.m_transactionID, product.m_receipt, m_isRetry);
			}
			if (onComplete != null)
			{
				onComplete(result);
			}
			if (m_product == null && m_waiting.Count > 0)
			{
				m_waiting.Dequeue()();
			}
		}
	}
}
