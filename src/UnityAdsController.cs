/*
 * Adapts the Unity Advertisements SDK to the AdsController base: LoadContent initializes the SDK,
 * CanDisplayAds and the two Display methods pick a placement and show it, and OnUnityAdComplete
 * turns the SDK's result into the base class's AdShowState. Two placements are used, one for
 * rewarded video and one for everything else. Each override asks the base implementation first and
 * only consults the SDK when the base allows it. When a placement is not ready the Display methods
 * report Failed through onComplete at once; otherwise the outcome arrives later through
 * OnUnityAdComplete.
 */
using System;
using Velrilix.Core;
using Velrilix.Library.Advertising;

public class UnityAdsController : AdsController
{
    private static string UnityAdsBingoPopID = "YOUR_UNITY_ADS_GAME_ID";
    /// <summary>
    /// Placement IDs passed to IsReady and Show; rewarded requests use the second, all others the
    /// first.
    /// </summary>
    private string unityAdZone_NonRewarded = "nonRewardedVideo";
    private string unityAdZone_Rewarded = "rewardedVideo";

    public UnityAdsController()
        : base()
    {
        // no op
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override bool LoadContent()
    {
        // Returns true whenever the platform is supported, including when initialization is
        // skipped for being offline or having an invalid clock; only a base refusal or an
        // unsupported platform returns false.
        if (!base.LoadContent())
        {
            return false;
        }

        // Always false here, so the SDK is initialized out of test mode.
        bool testMode = false;

        if (UnityEngine.Advertisements.Advertisement.isSupported)
        {
            // Don't initialize if we're offline or time isn't correct.
            // This will prevent throwing Unity SDK errors in the logs
            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                UnityEngine.Advertisements.Advertisement.Initialize(UnityAdsBingoPopID, testMode);
            }
            else
            {
                UnityEngine.Debug.Log("UnityAdsController - Trying to initialize while offline, skipping initialization...");
            }
        }
        else
        {
            UnityEngine.Debug.Log("UnityAdsController - Platform not supported [" + UnityEngine.Application.platform.ToString() + "]");
            return false;
        }
        return true;
    }

    public override string GetProviderName()
    {
        return "unity_ads";
    }

    public override AdController.AdStockState GetPlacementState()
    {
        // Queries the SDK's default placement; any state without a listed counterpart maps to
        // Undefined.
        switch (UnityEngine.Advertisements.Advertisement.GetPlacementState())
        {
            case UnityEngine.Advertisements.PlacementState.Disabled: return AdController.AdStockState.Disabled;
            case UnityEngine.Advertisements.PlacementState.NoFill: return AdController.AdStockState.NoFill;
            case UnityEngine.Advertisements.PlacementState.NotAvailable: return AdController.AdStockState.NotAvailable;
            case UnityEngine.Advertisements.PlacementState.Ready: return AdController.AdStockState.Ready;
            case UnityEngine.Advertisements.PlacementState.Waiting: return AdController.AdStockState.Waiting;
            default: return AdController.AdStockState.Undefined;
        }
    }

    public override bool CanDisplayAds(AdsController.WatchType type)
    {
        if (!base.CanDisplayAds(type))
        {
            return false;
        }

        // The Rewarded type checks the rewarded placement; every other watch type checks the
        // non-rewarded one.
        string zone = unityAdZone_NonRewarded;
        if (type == AdsController.WatchType.Rewarded)
        {
            zone = unityAdZone_Rewarded;
        }

        return UnityEngine.Advertisements.Advertisement.IsReady(zone);
    }

    public override bool DisplayVideoAd(Action<AdsController.AdShowState> onComplete, string rewardType, int rewardQuantity)
    {
        if (!base.DisplayVideoAd(onComplete, rewardType, rewardQuantity))
        {
            if (bDebugAds)
                UnityEngine.Debug.Log("UnityAdsController::DisplayVideoAd = False - base.DisplayVideoAd");
            return false;
        }

        // The placement is chosen by rewardType, not a watch type: any non-empty reward type
        // selects "rewardedVideo", while null or "" keeps "nonRewardedVideo".
        string zone = unityAdZone_NonRewarded;

        if (!string.IsNullOrEmpty(rewardType))
        {
            zone = unityAdZone_Rewarded;
        }

        if (!UnityEngine.Advertisements.Advertisement.IsReady(zone))
        {
            if (bDebugAds)
                UnityEngine.Debug.Log("UnityAdsController::DisplayVideoAd = False - !Advertisement.IsReady");

            // On a not-ready placement the callback fires synchronously with Failed and false is
            // also returned, so the caller learns of the failure both ways.
            if (onComplete != null)
            {
                onComplete.Invoke(AdsController.AdShowState.Failed);
            }

            return false;
        }

        // The outcome comes back asynchronously through OnUnityAdComplete; gamerSid tags the view
        // with the player's user ID.
        UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
        options.resultCallback = OnUnityAdComplete;
        options.gamerSid = BingoPop.Get().userController.UserID;

        UnityEngine.Advertisements.Advertisement.Show(zone, options);

        if (bDebugAds)
            UnityEngine.Debug.Log("UnityAdsController::DisplayVideoAd = True");

        return true;
    }

    public override bool DisplayInterstitialAd(Action<AdsController.AdShowState> onComplete)
    {
        if (!base.DisplayInterstitialAd(onComplete))
        {
            return false;
        }

        // Interstitials always use the non-rewarded placement, whatever the base class decided.
        string zone = unityAdZone_NonRewarded;

        if (!UnityEngine.Advertisements.Advertisement.IsReady(zone))
        {
            if (onComplete != null)
            {
                onComplete.Invoke(AdsController.AdShowState.Failed);
            }

            return false;
        }

        UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
        options.resultCallback = OnUnityAdComplete;
        options.gamerSid = BingoPop.Get().userController.UserID;

        UnityEngine.Advertisements.Advertisement.Show(zone, options);

        return true;
    }

    public void OnUnityAdComplete(UnityEngine.Advertisements.ShowResult res)
    {
        if (bDebugAds)
            UnityEngine.Debug.Log("UnityAdsController::OnUnityAdComplete [" + res.ToString() + "]");

        // Finished and Skipped pass through; Failed and any value not listed are reported as
        // Failed to the base class's OnDisplayComplete.
        switch (res)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                {
                    OnDisplayComplete(AdsController.AdShowState.Finished);
                    break;
                }
            case UnityEngine.Advertisements.ShowResult.Skipped:
                {
                    OnDisplayComplete(AdsController.AdShowState.Skipped);
                    break;
                }
            default:
            case UnityEngine.Advertisements.ShowResult.Failed:
                {
                    OnDisplayComplete(AdsController.AdShowState.Failed);
                    break;
                }
        }


    }
}
