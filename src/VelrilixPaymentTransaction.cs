using UnityEngine;

/// <summary>
/// Holds one payment's details exactly as passed in. m_bIsRetry is whatever the caller flagged.
/// </summary>
public class VelrilixPaymentTransaction
{
	public string m_customPayload;
	public string m_eventName;
	public string m_sourceSink;
	public string m_transactionID;
	public bool m_bIsRetry;

	public VelrilixPaymentTransaction(string customPayload, string eventName, string sourceSink, string transactionID, bool bIsRetry)
	{
		m_customPayload = customPayload;
		m_eventName = eventName;
		m_sourceSink = sourceSink;
		m_transactionID = transactionID;
		m_bIsRetry = bIsRetry;
	}
}
