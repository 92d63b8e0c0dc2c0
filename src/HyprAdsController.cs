/*
 * Connects the shared ad controller to a mediation SDK: the SDK is initialized with the user id
 * and this object as its listener, and showing a video ad first asks the SDK to check inventory.
 * The SDK then calls back; if an ad is available it is shown, otherwise the display completes as
 * Failed, and a delivered reward completes it as Finished while an error completes it as Failed.
 */
using System;
using UnityEngine;

public class HyprAdsController : AdsController, HyprMediateListener
{
	private const string API_TOKEN = "YOUR_HYPRMEDIATE_API_TOKEN";

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void InitializeWithUser(string userID)
	{
		base.InitializeWithUser(userID);
		HyprMediate.Initialize(API_TOKEN, userID, this);
	}

	public override bool LoadContent()
	{
		return base.LoadContent();
	}

	public override bool CanDisplayAds(WatchType type)
	{
		if (!base.CanDisplayAds(type))
		{
			return false;
		}
		return true;
	}

	public override bool DisplayVideoAd(Action<AdShowState> onComplete, string rewardType, int rewardQuantity)
	{
		if (!base.DisplayVideoAd(onComplete, rewardType, rewardQuantity))
		{
			if (bDebugAds)
			{
				Debug.LogWarning("UnityAdsController::DisplayVideoAd = False - base.DisplayVideoAd");
			}
			return false;
		}
		// A true return means the inventory check was requested; the outcome arrives later through
		// HyprMediateCanShowAd.
		HyprMediate.CheckInventory();
		if (bDebugAds)
		{
			Debug.LogWarning("UnityAdsController::DisplayVideoAd = True");
		}
		return true;
	}

	public override string GetProviderName()
	{
		return "hypr_ads";
	}

	public void HyprMediateCanShowAd(bool canShowAd)
	{
		if (canShowAd)
		{
			HyprMediate.ShowAd();
		}
		else
		{
			OnDisplayComplete(AdShowState.Failed);
		}
	}

	public void HyprMediateAdStarted()
	{
	}

	public void HyprMediateAdFinished()
	{
	}

	public void HyprMediateRewardDelivered(HyprMediateReward reward)
	{
		OnDisplayComplete(AdShowState.Finished);
	}

	public void HyprMediateErrorOccurred(HyprMediateError error)
	{
		OnDisplayComplete(AdShowState.Failed);
		Debug.Log("HyprMediate error:\n" + error.errorType + "\n" + error.errorTitle + "\n" + error.errorDescription);
	}
}
