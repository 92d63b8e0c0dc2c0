using System;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Advertising;

/// <summary>
/// The game's video ads with no provider behind them; a provider's controller derives from it.
/// An ad can be shown once the controller is loaded and has a user, while the game is online;
/// a finished rewarded ad grants its reward to the inventory. With no provider no ad
/// is ever ready.
/// </summary>
public class AdsController : VelrilixController
{
	public enum WatchType
	{
		Video,
		Rewarded,
		Interstitial
	}

	public enum AdShowState
	{
		Finished,
		Skipped,
		Failed
	}

	protected bool bDebugAds = false;

	private bool m_loaded;
	private string m_userID;
	private Action<AdShowState> m_onComplete;
	private string m_rewardType;
	private int m_rewardQuantity;

	public virtual void InitializeWithUser(string userID)
	{
		m_userID = userID;
	}

	public override bool LoadContent()
	{
		m_loaded = true;
		return base.LoadContent();
	}

	public virtual string GetProviderName()
	{
		return "none";
	}

	public virtual AdController.AdStockState GetPlacementState()
	{
		return AdController.AdStockState.NotAvailable;
	}

	public bool IsCurrentPlatformSupported()
	{
		return UnityEngine.Advertisements.Advertisement.isSupported;
	}

	public virtual bool CanDisplayAds(WatchType type)
	{
		return m_loaded && !string.IsNullOrEmpty(m_userID) && BingoPop.Get().m_networkStatus.IsNetworkAvailable();
	}

	/// <summary>
	/// Starts a video ad; its reward goes to the inventory when it finishes. False when no ad can
	/// be shown now (the provider then tells onComplete itself).
	/// </summary>
	public virtual bool DisplayVideoAd(Action<AdShowState> onComplete, string rewardType, int rewardQuantity)
	{
		if (!CanDisplayAds(string.IsNullOrEmpty(rewardType) ? WatchType.Video : WatchType.Rewarded))
		{
			return false;
		}
		m_onComplete = onComplete;
		m_rewardType = rewardType;
		m_rewardQuantity = rewardQuantity;
		return true;
	}

	public virtual bool DisplayInterstitialAd(Action<AdShowState> onComplete)
	{
		return DisplayVideoAd(onComplete, null, 0);
	}

	/// <summary>
	/// Cherries a rewarded video pays: the payout of the player's ad configuration when ads are
	/// segmented, else the setting CherriesPerAdView.
	/// </summary>
	public int GetNextAdCherryAmount()
	{
		BingoPop game = BingoPop.Get();
		if (game.features.GetValue("segmented_ads"))
		{
			Bingo.ReferenceData.RDAdConfig config = game.adConfigs.GetAvailableAdConfig();
			return config == null ? 0 : config.payoutQuantity;
		}
		return game.gameSettings.GetInt("CherriesPerAdView", 0);
	}

	/// <summary>
	/// The provider reports how the ad ended; a finished ad with a reward grants it.
	/// </summary>
	protected void OnDisplayComplete(AdShowState state)
	{
		Action<AdShowState> onComplete = m_onComplete;
		m_onComplete = null;
		if (bDebugAds)
		{
			Debug.Log("AdsController " + GetProviderName() + ": ad " + state);
		}
		if (state == AdShowState.Finished && !string.IsNullOrEmpty(m_rewardType) && m_rewardQuantity > 0)
		{
			BingoPop.Get().Inventory.Transaction(m_rewardType, m_rewardQuantity, "video_ad_reward", GetProviderName());
		}
		if (onComplete != null)
		{
			onComplete(state);
		}
	}
}
