/*
 * Drives the high-stakes card selection screen on top of the shared card-select base view. Setup
 * consumes a pending play-again request from the current game config, configures the left and
 * right panels, the bet view and the cards-played view, places a tutorial arrow, gates the deluxe
 * button and visuals, and finally reapplies the last bet. Show either starts the game at once for
 * a play-again or wires the blocker buttons and shows the window. Bet and card-count changes go
 * through the base class first and then refresh the dependent panels. The deluxe unlock popup is
 * tracked per stage in PlayerPrefs, so it appears once per stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;
using UnityEngine;
using UnityEngine.UI;

using Velrilix.Core;
using Bingo.ReferenceData;

public class HighStakesCardSelectView : BaseCardSelectView
{
    public CardSelectLeftPanel leftPanelView;
    public CardSelectRightPanel rightPanelView;
    public ItemsPerCardView gachaTicketsPerCardView;
    public ItemsPerCardView puzzlesPerCardView;

    public BetsPerCardView betView;
    public HighStakesCardsPlayedView cardsPlayedView;
    public WindowViewLightCone backgroundLights;

    public BPParticleSystem deluxeParticles;
    public Color deluxeLightColor;
    public Sprite deluxePanelBackground;
    public List<Image> deluxePanels;

    public DeluxeCardSelectButton deluxeButton;
    public GameObject deluxeHeader;
    public BPText deluxeHeaderText;

    public GameObject cherryHudView;
    public Text PostcardLevelUnlock;
    public BPText puzzleProgressText;

    public Image headerImage;
    public BPText headerText;
    public GameObject leaderboardsButton;
    public GameObject playButton;

    /// <summary>
    /// Clicking any of these disables every listed button, then re-enables them after a
    /// VelrilixDelay of 1. The listeners are attached in Show.
    /// </summary>
    public List<Button> ButtonBlockers = new List<Button>();

    public static string HighStakesCardSelectPrefab = "Prefabs/LobbyView/MultiBingo/MultiBingoCardSelectView";

    /// <summary>
    /// Set by PlayButtonClicked so that later presses cannot start the game again. Within this
    /// class it is changed only through ToggleLockButtons.
    /// </summary>
    private bool ButtonsLocked;

    Leaderboard leaderboardData;

    TutorialController tutorialController;
    GameObject tutorialArrow;
    /// <summary>
    /// True when the player's inventory level reaches the betscaling_unlock_level setting. Passed
    /// to the bet view in Setup.
    /// </summary>
    bool betScalingUnlocked;
    /// <summary>
    /// Captured from the game config's play-again flag in Setup and read in Show.
    /// </summary>
    bool skipCardSelect;

    public void OnDestroy()
    {
        // Removes the tutorial arrow through the tutorial controller if one was placed.
        RemoveArrow();
    }

    protected override void SetStageData()
    {
        base.SetStageData();
    }

    public override void Setup()
    {
        BingoPopGame.BPGameLogicConfig currentConfig = BingoPop.Get().m_CurrentGameConfig;

        // The play-again flag is honoured only when the config belongs to the stage being opened.
        // It is then cleared, so it takes effect once.
        if (currentConfig != null && currentConfig.StageData != null && currentConfig.StageData.stageRef == BingoPop.Get().lobbyController.currentStage.stageRef)
        {
            skipCardSelect = currentConfig.m_playAgainRequested;
            currentConfig.m_playAgainRequested = false;
        }
        base.Setup();
        SetTitle("Place Higher Bets to Earn BIG Rewards!", false);

        this.headerImage.color = ColorHelper.HexToRGB(this.m_stageData.mainFrameColor);
        this.headerText.SetText(this.m_stageData.name);

        tutorialController = BingoPop.Get().tutorialController;
        leftPanelView.Setup(this);
		// Orbs count as present when the stage has at least one jackpot.
		bool hasOrbs = m_stageData.GetAllJackpots().Count > 0;
        rightPanelView.Setup(this, hasOrbs);

        // Convert.ToInt32 throws on a non-numeric setting. A null string converts to 0, which
        // unlocks bet scaling at every level.
        int betScalingUnlockLevel = Convert.ToInt32(BingoPop.Get().gameSettings.GetString("betscaling_unlock_level"));
        betScalingUnlocked = BingoPop.Get().Inventory.Level >= betScalingUnlockLevel;
        betView.Setup(betScalingUnlocked, this);
        cardsPlayedView.UpdateSelectedCardData();

        // The arrow appears only on the tutorial stage while its step is incomplete. It is
        // parented to the play button without keeping world values and placed 150 units above the
        // button's pivot.
        if (m_stageData.stageRef == tutorialController.tutorialStageKey && !tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial))
        {
            tutorialArrow = tutorialController.InstantiateArrow(TutorialController.TutorialStep.JakesShakesTutorial, 0, 0, 180);
            tutorialArrow.transform.SetParent(playButton.transform, false);
            tutorialArrow.GetRectTransform().localPosition = new Vector3(0, 150);
        }

        // A missing gate setting defaults to int.MaxValue, so without it only a level of
        // int.MaxValue passes the gate.
        int deluxeLevelGate = BingoPop.Get().gameSettings.GetInt("deluxe_stages_level_gate", int.MaxValue);
        bool isDeluxeUnlocked = BingoPop.Get().features.GetValue("enable_deluxe_stages") && BingoPop.Get().m_userProfiler.Level() >= deluxeLevelGate;

        // The button needs both the unlock and a non-empty deluxe counterpart stage ref; otherwise
        // it stays hidden.
        if(!isDeluxeUnlocked || string.IsNullOrEmpty(m_stageData.deluxeToggleStageRef))
        {
            deluxeButton.gameObject.SetActive(false);
        }
        else
        {
            deluxeButton.gameObject.SetActive(true);
            deluxeButton.Setup(this, m_stageData);

            CheckForDeluxeUnlock();
        }

        // Deluxe visuals depend only on the stage's own flag, independent of the unlock checks
        // above.
        if(m_stageData.isDeluxe)
        {
            SwitchToDeluxeVisuals();
        }

        // Applied last so that the panels set up above all refresh for the restored bet.
        SetCardBet(GetLastCardBet());
    }

    public override void Show(float delay = 0f)
    {
        // A play-again skips the screen only when IsAbleToPlay allows it; otherwise the screen
        // opens normally.
        if (skipCardSelect && IsAbleToPlay())
        {
            StartGame();
        }
        else
        {
            // Null entries in the blocker list are skipped.
            foreach (var button in ButtonBlockers)
            {
                if(button != null)
                {
                    button.onClick.AddListener(BlockButtons);
                }
            }         

            base.Show(delay);
        }
    }

    private void RemoveArrow()
    {
        if (tutorialArrow != null)
        {
            tutorialController.RemoveSpecificArrow(TutorialController.TutorialStep.JakesShakesTutorial, tutorialArrow);
            tutorialArrow = null;
        }
    }

    public void PlayButtonClicked()
    {
        // An undownloaded stage package shows a notice and returns before the lock is checked.
        if (m_stageData.IsPackageReady() == false)
        {
            BaseCardSelectView.ShowStageNotDownloaded();
            return;
        }

        if (IsAbleToPlay() && !this.ButtonsLocked)
        {
            // Locking before StartGame makes any later press on this view do nothing until
            // ToggleLockButtons(false) is called.
            ToggleLockButtons(true);
            RemoveArrow();
            StartGame();
        }
    }

    protected override void OnShowComplete()
    {
        ((BPUserProfiler)BingoPop.Get().m_userProfiler).UpdateUserLocation(UserLocationState.StageOpen, m_stageData.stageRef);
        // The location is read back after the update above. Location 8 shows sales at the
        // StageCardSelectOpen point, 10 at StageCardSelectAfterGame, and any other value shows
        // none.
        if (BingoPop.Get().m_userProfiler.GetUserLocation() == 8)
        {
            VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.StageCardSelectOpen));
        }
        else if (BingoPop.Get().m_userProfiler.GetUserLocation() == 10)
        {
            VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.StageCardSelectAfterGame));
        }
        base.OnShowComplete();
        // Ticket alerts open only after the base show has completed.
        ShowTicketAlerts();
    }

    public void ToggleLockButtons(bool _lock)
    {
        this.ButtonsLocked = _lock;
    }

    public bool GetButtonsLocked()
    {
        return this.ButtonsLocked;
    }

    private void BlockButtons()
    {
        foreach (var button in ButtonBlockers)
        {
            if(button != null)
            {
                button.interactable = false;
            }
        } 

        // The buttons stay disabled until the coroutine below finishes its delay.
        VelrilixSubroutineController.StartCoroutine(WaitThenOpen());
    }
    /// <summary>
    /// Yields one frame at a time while the delay runs, then re-enables every non-null blocker.
    /// </summary>
    private IEnumerator WaitThenOpen()
    {
        VelrilixDelay delay = new VelrilixDelay(1);
        while(delay.Run())
        {
            yield return null;
        }
        foreach (var button in ButtonBlockers)
        {
            if(button != null)
            {
                button.interactable = true;
            }
        } 
    }

    protected override void Update()
    {
        base.Update();
        // The escape check runs every frame after the base update.
        CheckForEscape();
    }

    public void OnPlayButtonPressed()
    {
        PlayButtonClicked();
    }

    public override bool SetNumberOfCards(int numberOfCards)
    {
        bool validNumberOfCards = base.SetNumberOfCards(numberOfCards);

        // This refresh runs even when the base rejects the count. It redraws from the base's
        // current selection, so the display still matches.
        cardsPlayedView.UpdateSelectedCardData();

        return validNumberOfCards;
    }

    public override bool SetCardBet(int currentBetInterval)
    {
        // The panels refresh after the base call whether or not it accepted the bet. The left
        // panel receives the requested interval, and the postcard and gacha counts are
        // recalculated.
        bool validBet = base.SetCardBet(currentBetInterval);

        leftPanelView.OnBetChanged(currentBetInterval);
        puzzlesPerCardView.UpdateItemDisplay("postcards", CalculateCurrentPostcardsPerCard());
        gachaTicketsPerCardView.UpdateItemDisplay("gacha_tickets", CalculateGachaTicketsPerCard());
        cardsPlayedView.UpdateSelectedCardData();

        return validBet;
    }

    public override void OnPuzzlePiecesChanged()
    {
        base.OnPuzzlePiecesChanged();
        // Collecting puzzle pieces may make the deluxe toggle available, so the unlock popup is
        // rechecked here.
        CheckForDeluxeUnlock();
    }

    /// <summary>
    /// The per-stage PlayerPrefs value is -1 when never written, 0 when recorded but not yet shown,
    /// and 1 once the popup has shown. E.g. the first call writes 0; once the deluxe toggle is
    /// available on a non-deluxe stage, a call turns the 0 into 1, enables the button and shows the
    /// popup.
    /// </summary>
    public void CheckForDeluxeUnlock()
    {
        int unlockValue = PlayerPrefs.GetInt("shown_popup_for_" + m_stageData.stageRef, -1);
        if(unlockValue == -1)
        {
            PlayerPrefs.SetInt("shown_popup_for_" + m_stageData.stageRef, 0);
        }

        if(m_stageData.IsDeluxeToggleAvailable() && !m_stageData.isDeluxe)
        {
            // Re-read because the block above may have just written 0.
            unlockValue = PlayerPrefs.GetInt("shown_popup_for_" + m_stageData.stageRef, -1);
            if(unlockValue == 0)
            {
                PlayerPrefs.SetInt("shown_popup_for_" + m_stageData.stageRef, 1);
                deluxeButton.EnableButton();
                deluxeButton.ShowUnlockedPopup();
            }
        }
    }

    private void ShowTicketAlerts()
    {
        // Each active ticket with a non-empty alert ref whose alert exists and has not shown this
        // session opens its own alert window. The alert is then marked shown.
        var activeTickets = BingoPop.Get().m_eventTickets.GetActiveTickets();

        foreach (var ticket in activeTickets)
        {
            // An empty ref or an already-shown alert skips only this ticket.
            if (string.IsNullOrEmpty(ticket.AlertRef)) { continue; }

            var alert = BingoPop.Get().m_alerts.GetAlert(ticket.AlertRef);
            if (alert == null || alert.HasShownThisSession())
            {
                continue;
            }

            var window = (WindowController.InstantiateWindowController(AlertWindowController.AlertWindowViewPrefab) as AlertWindowController);
            window.Setup(alert);
            window.Show();

            alert.MarkShown();
        }
        // The event bundle download runs after the loop, even when no ticket had an alert.
        BingoPop.Get().m_collectionEvents.DownloadActiveEventBundles();
    }

    #region Deluxe Visuals

    /// <summary>
    /// Turns on the deluxe particles and header, tints the background lights and dims the
    /// background alpha to 0.4. It also hides the normal header image and gives every deluxe panel
    /// the deluxe sprite.
    /// </summary>
    public void SwitchToDeluxeVisuals()
    {
        deluxeParticles.gameObject.SetActive(true);
        deluxeHeader.gameObject.SetActive(true);

        backgroundLights.SetLightsColor(deluxeLightColor);
        backgroundLights.SetBackgroundAlpha(0.4f);
        headerImage.gameObject.SetActive(false);

        foreach (var panel in deluxePanels)
        {
            panel.sprite = deluxePanelBackground;
        }

        deluxeHeaderText.SetText(m_stageData.name);
    }

    #endregion

	public void ShowHelp()
	{
		var window = (WindowController.InstantiateWindowController(GameRulesView.WindowPrefab) as GameRulesView);
		window.Setup();
		window.Show();
	}

    public void ShowLeaderboards()
    {
        // The log is sent before the network check, so offline attempts are recorded too.
        BingoPop.Get().analytics.SendLegacyLog("stage", "open_leaderboard");
        if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false)
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
            return;
        }

        // The leaderboard window is created in the callback once the stage supplies its view
        // model.
        m_stageData.GetLeaderboardViewData(lbViewModel => { LeaderboardWindowView.CreateWindow(lbViewModel); });
    }
}
