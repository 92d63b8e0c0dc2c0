using UnityEngine;

public class DailyBonusVideoPanel : MonoBehaviour, IDailyBonusPanel
{
    public const string Prefab = "Prefabs/LobbyView/DailyBonusVideoPanel";

    public GameObject m_panel;
    public GameObject m_spinner;
    public GameObject m_overlay;
    public BPText m_cherryAmountText;

    private bool m_bInitialized;
    private DailyBonusPopUp m_parentView;

    //This will help us time out the display of ads.
    //It will get set when we call DisplayAD, and any update where it is >0 we shouldn't try to display an ad
    //When the AD finishes, we want to set it to 0.
    float adLoadTimeout;

    public bool HasAdViewsLeft()
    {
        return BingoPop.Get().userController.VideoAdCherryViewsRemaining() > 0;
    }

    public void InitPanel(DailyBonusPopUp parent)
    {
        m_parentView = parent;
        m_bInitialized = true;
        UpdateStatus();
        UpdateWatchAdText();
    }

    public void UpdateStatus()
    {
        // Asks the parent to rebuild, which turns this panel into the unavailable variant when ads
        // or views have run out.
        if (!HasAdViewsLeft() || !BingoPop.Get().adController.CanDisplayAds(AdsController.WatchType.Video))
        {
            m_parentView.ConstructPanels();
        }
    }

    public void RefreshDisplay()
    {
        UpdateStatus();
        UpdateWatchAdText();
    }

    public void OnClick()
    {
        if (!HasAdViewsLeft())
        {
            return;
        }

        int megaTokens = BingoPop.Get().adController.GetNextAdCherryAmount();


        // The reward amount is read before showing the ad, so the same value is granted and
        // displayed.
        if (!BingoPop.Get().adController.DisplayVideoAd(OnDisplayComplete, "tokens", megaTokens))
        {
            //AdController's failed to display an add while we are offline, and we don't already have one. Pop up an alert, because we should have one.
            if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
            {
                OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
            }
        }
    }

    public void OnDisplayComplete(AdsController.AdShowState state)
    {
        if (state == AdsController.AdShowState.Finished)
        {
            BingoPop.Get().userController.RecordVideoAdView();
        }
        adLoadTimeout = 5;//If it failed, it will probe again for another video
    }

    void Update()
    {
        //If the ad timed out, or we just closed it, try getting a new ad.
        //This is pretty plain, because apparently we can't show an ad immediately once an ad finishes.
        //http://answers.unity.com/answers/1205900/view.html
        if (adLoadTimeout > 0f)
        {
            //If we are on a loading timeout, put up a spinner
            m_spinner.SetActive(true);
            m_overlay.SetActive(true);
            m_panel.SetActive(false);

            // Polls each frame for up to 5 seconds. On success it restores the panel; otherwise,
            // when the timeout expires, the popup is rebuilt.
            adLoadTimeout -= Time.deltaTime;
            if (BingoPop.Get().adController.CanDisplayAds(AdsController.WatchType.Video))
            {
                m_spinner.SetActive(false);
                m_overlay.SetActive(false);
                m_panel.SetActive(true);
                adLoadTimeout = 0f;//stop polling for ad
                RefreshDisplay();
            }
            else if (adLoadTimeout <= 0f)
            {
                m_parentView.ConstructPanels();
            }
        }
    }

    void UpdateWatchAdText()
    {
        int megaTokens = BingoPop.Get().adController.GetNextAdCherryAmount();
        m_cherryAmountText.SetText((megaTokens).ToString(), true);
    }
}
