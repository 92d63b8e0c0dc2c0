/*
 * Shows the daily cherry bonus: the available/maximum ratio, the base and extra amounts, a
 * countdown to the next bonus and a claim button. InitPanel records the fill positions and marks
 * the panel ready. Update then checks the available count every frame, redraws everything when it
 * changes and refreshes the countdown. A click needs the device to be online with valid time. It
 * claims the bonus and animates the cherries from m_cherrySource into the reward wallet.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusCherryPanel : MonoBehaviour, IDailyBonusPanel
{
    public const string Prefab = "Prefabs/LobbyView/DailyBonusCherryPanel";

    public BPText m_baseCherryText;
    public BPText m_roomCherryText;
    public List<BPText> m_cherryRatioText;
    public BPUIButton m_button;
    public GameObject m_buttonActiveObj;
    public GameObject m_buttonDisableObj;
    public GameObject m_cherrySource;
    public BPText m_dailyRefreshTimer;
    public GameObject m_cherryFill;
    public RectTransform m_cherryFillTarget;
    public GameObject CherryBreakdown;
    public GameObject CherryText;

    /// <summary>
    /// The last count shown; Update compares against it to spot claims and new bonuses.
    /// </summary>
    private int m_nAvailableCherries;
    private float m_fMinFill;
    private float m_fMaxFill;
    private bool m_bInitialized;

    private const string mc_sTimerRefreshFormat = "Collect in {0:D1}:{1:D2}:{2:D2}";


    public void InitPanel(DailyBonusPopUp parent)
    {
        // Both positions are read at init, before updateCherryStatus moves the fill to the target
        // height.
        m_fMinFill = m_cherryFill.GetRectTransform().anchoredPosition.y;
        m_fMaxFill = m_cherryFillTarget.anchoredPosition.y;
        m_bInitialized = true;
        updateCherryStatus();
    }

    public bool ButtonEnabled
    {
        // The button is enabled whenever at least one cherry is available.
        get { return BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable() > 0; }
    }

    public void OnClick()
    {
        if(!BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
            return;
        }
		RedeemCherries();

        // Runs whether or not the claim succeeded, so the button matches the new count straight
        // away.
        UpdateButtonStatus();
    }

    bool RedeemCherries()
    {
        int nCherries = BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable();

        if (nCherries > 0)
        {
            // The count read before claiming is the amount that gets animated.
            return RedeemCherries(nCherries);
        }

        return false;
    }

    private bool RedeemCherries(int numberOfCherries)
    {
        if (BingoPop.Get().userController.dailyBonusData.ClaimDailyBonus())
        {
            BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", numberOfCherries, m_cherrySource.GetRectTransform().position, true, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Update Cherry harvest button state to reflect the current timer state.
    /// Harvest period completed: show button that is enabled.
    /// otherwise show greyed out Bonus Cherry button.
    /// </summary>
    public void UpdateButtonStatus()
    {
		if (ButtonEnabled) 
		{
			m_buttonActiveObj.SetActive (true);
			m_buttonDisableObj.SetActive (false);

            m_button.SetState(true, BPButtonColor.BPButtonColors.Blue);
        }
        else
		{
			m_buttonActiveObj.SetActive (false);
			m_buttonDisableObj.SetActive (true);

            m_button.SetState(false, BPButtonColor.BPButtonColors.Green);
        }
    }

    void Update()
    {
        if (!m_bInitialized)
            return;

        // Check number of cherries if changed update
        int nCherryCount =  BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable();

        // The count changes both after a claim and when a new bonus arrives; either triggers a
        // full redraw.
        if (nCherryCount != m_nAvailableCherries)
        {
            updateCherryStatus();
        }

        UpdateCherryTimer();
    }

    void UpdateCherryTimer()
    {
        if (!m_dailyRefreshTimer.isActiveAndEnabled)
            return;

        // On Refresh Timer update text label
        // Calculate difference in refresh period

        long lRefreshSeconds = (long) BingoPop.Get().userController.dailyBonusData.GetTimeLeftUntilNextBonus();

        // A negative time left is shown as zero rather than a negative countdown.
        if (lRefreshSeconds < 0)
        {
            lRefreshSeconds = 0;
        }

        // Example: 3725 seconds gives 1:02:05. Hours are not wrapped, so 26 hours left shows as
        // 26.
        long seconds = lRefreshSeconds % 60;
        long minutes = (lRefreshSeconds / 60) % 60;
        long hours   = lRefreshSeconds / 3600;

        m_dailyRefreshTimer.SetText(string.Format(mc_sTimerRefreshFormat, hours, minutes, seconds));
    }

    void updateCherryStatus()
    {
        int nCherries = BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable();
        int nBaseDailyBonus = BingoPop.Get().userController.dailyBonusData.baseDailyBonus;
        int nMaximumBonus = BingoPop.Get().userController.dailyBonusData.MaximumBonus();
        // The extra amount is worked out before the maximum is raised to 1 below.
        int nBonusCherries = nMaximumBonus - nBaseDailyBonus;
        m_nAvailableCherries = nCherries;

        // A maximum of zero is shown as "/1" so the ratio never reads "/0".
        if(nMaximumBonus == 0)
        {
            nMaximumBonus = 1;
        }

        if(m_cherryRatioText != null)
        {
            string cherryMessage = nCherries.ToString() + "/" + nMaximumBonus.ToString();

            for (int i = 0; i < m_cherryRatioText.Count; i++)
            {
                m_cherryRatioText[i].SetText(cherryMessage);
            }
        }

        float xOutput = m_cherryFill.GetRectTransform().anchoredPosition.x;
        
        // Only y changes; the fill is set to the target height every time the status is redrawn.
        m_cherryFill.GetRectTransform().anchoredPosition = new Vector2(xOutput, m_fMaxFill);
        m_baseCherryText.SetText(nBaseDailyBonus.ToString());
        m_roomCherryText.SetText(nBonusCherries.ToString());

        // The breakdown is shown while cherries are waiting; otherwise a plain text is shown.
        if (nCherries > 0)
        {
            CherryBreakdown.SetActive(true);
            CherryText.SetActive(false);
        }
        else
        {
            CherryBreakdown.SetActive(false);
            CherryText.SetActive(true);
        }

        UpdateButtonStatus();
    }
}
