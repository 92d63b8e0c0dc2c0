/*
 * Holds the details of one payment transaction: purchase payload, event name, source or sink,
 * transaction ID, retry flag, price and currency. The constructor sets all of them, and all stay
 * publicly writable.
 */
using UnityEngine;
using Velrilix.Library.IAP;

public class VelrilixPaymentTransaction
{
	public VelrilixPurchasePayload m_customPayload;
	public string m_eventName;
	public string m_sourceSink;
	public string m_transactionID;
	public bool m_bIsRetry;
	public float m_price;
	public string m_currency;

	public VelrilixPaymentTransaction(VelrilixPurchasePayload customPayload, string eventName, string sourceSink, string transactionID, bool bIsRetry, float price, string currency)
	{
		m_customPayload = customPayload;
		m_eventName = eventName;
		m_sourceSink = sourceSink;
		m_transactionID = transactionID;
		m_bIsRetry = bIsRetry;
		m_price = price;
		m_currency = currency;
	}
}
