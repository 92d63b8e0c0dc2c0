/*
 * Validates purchases by posting the product's parameters to a backend URL and turning the JSON
 * reply into a VelrilixPaymentValidationResult, reported through OnValidationComplete.
 * SetPaymentValidationURL must be called before a purchase is validated. With no URL, no usable
 * response or an unrecognised answer, the result is Unprocessed.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.Web;
using Velrilix.Core;
using Velrilix.Library.IAP;

public class BPPaymentValidator : VelrilixPaymentValidator
{
	string m_sBingoValidationURL = string.Empty;
	public BPPaymentValidator()
	{
	}

	public void SetPaymentValidationURL(string url)
	{
		m_sBingoValidationURL = url;
	}
	
	protected override void ValidateInternal(VelrilixPaymentProduct purchasedProduct)
	{
		ValidateReceiptWithBackend(purchasedProduct);
	}

	private void ValidateReceiptWithBackend(VelrilixPaymentProduct purchasedProduct)
	{
		if (!string.IsNullOrEmpty(m_sBingoValidationURL))
		{
			Dictionary<string, object> body = purchasedProduct.GetParameters();
			// The reply arrives later in OnValidationRequestFinished, whose two branches each end
			// with one OnValidationComplete call.
			VelrilixWebController.Get().Send(m_sBingoValidationURL, VelrilixRequestType.POST, body, OnValidationRequestFinished, null, true);

		}
		else
		{
			UnityEngine.Debug.Log("No receipt validation URL available!");
			OnValidationComplete(VelrilixPaymentValidationResult.Unprocessed);
		}
	}

	private void OnValidationRequestFinished(bool success, VelrilixRequest request)
	{
		if(!success || request == null || request.HasError() || request.json == null)
		{
			UnityEngine.Debug.Log("BPPaymentValidator: Invalid results from query!");
			OnValidationComplete(VelrilixPaymentValidationResult.Unprocessed);
		}
		else
		{
			VelrilixPaymentValidationResult validationResult = ValidateJSON(request.json);
			OnValidationComplete(validationResult);
		}
	}

	private VelrilixPaymentValidationResult ValidateJSON(object jsonObject)
	{
		Dictionary<string, object> json = jsonObject as Dictionary<string, object>;
		if(json == null)
		{
			UnityEngine.Debug.Log("BPPaymentValidator: Invalid json returned");
			return VelrilixPaymentValidationResult.Unprocessed;
		}

		if(!json.ContainsKey("valid_receipt"))
		{
			UnityEngine.Debug.Log("BPPaymentValidator: valid_receipt param was missing!");
			return VelrilixPaymentValidationResult.Unprocessed;
		}

		// The value is compared as lowercased text, so strings and booleans both work: a boolean
		// true prints as True, lowers to true and gives Valid, while any other text falls to
		// Unprocessed.
		switch(json["valid_receipt"].ToString().ToLower())
		{
			case "invalid":
			case "false":
				return VelrilixPaymentValidationResult.Invalid;
			case "valid":
			case "true":
				return VelrilixPaymentValidationResult.Valid;
			case "pending":
				return VelrilixPaymentValidationResult.Pending;
			default:
				return VelrilixPaymentValidationResult.Unprocessed;
		}
	}
}
