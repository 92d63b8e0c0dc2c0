/*
 * End-of-game summary window that plays back the round's rewards and then lets the player continue
 * or play again. Setup shows cash, tokens and XP at their pre-game values, greys out both buttons,
 * prepares the star progress bar and queues one reward panel. Update shows queued panels one at a
 * time and destroys each one when it reports complete. A panel calls AnimateSpecialProgressBar
 * when revealed and OnTallyComplete when its totals finish counting. OnTallyComplete animates the
 * HUD to the current inventory and starts a half-second countdown that enables the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual.Bingo;
using BingoPopGame;

public class DetailedGameSummaryView : WindowController
{
   public DetailedGameSummaryViewTotals summaryTotals;

   public ScrollRect scrollRect;
   public BPUIButton continueButton;
   public BPUIButton playAgainButton;

   public DetailedGameSummaryViewIconPanel iconPanelTemplate;

   public GameObject panelOutPosition;

   public GameSummaryViewSpecialProgress specialProgressBar;
   /// <summary>
   /// Set in Setup and read by the other methods, so Setup must run before the window shows or
   /// updates.
   /// </summary>
   protected BPGameSummaryData m_gameSummary;

   protected Queue<DetailedGameSummaryViewIconPanel> rewardPanels = new Queue<DetailedGameSummaryViewIconPanel>();
   protected DetailedGameSummaryViewIconPanel activeRewardPanel = null;

   public BPProfilePicture profilePictureView;
   public DetailedGameSummaryXpBar xpProgressBarView;
   public ManualHudItemView cashItemView;
   public ManualHudItemView tokenItemView;

   //This boolean is meant to hide/show the special progress bar screen
   private bool isSpecialProgressVisible = false;

   /// <summary>
   /// Seconds left before the buttons are enabled. It only counts down while above zero, so it
   /// fires once per OnTallyComplete.
   /// </summary>
   private float m_continueButtonEnableDelay = 0;

   public static string Prefab = "Prefabs/GameSummary/DetailedGameSummaryView";

   override public void Awake()
   {
      base.Awake();

      // Templates will be copied when we populate panels. Make sure the templates aren't visible
      iconPanelTemplate.gameObject.SetActive(false);
   }

   public void Setup(BPGameSummaryData summaryData)
   {
      m_gameSummary = summaryData;

      xpProgressBarView.SetValue(m_gameSummary.previousXp, false);
      cashItemView.SetValue(m_gameSummary.previousCash, false, 2f);
      tokenItemView.SetValue(m_gameSummary.previousTokens, false, 2f);

      profilePictureView.gameObject.SetActive(true);
      cashItemView.gameObject.SetActive(true);
      tokenItemView.gameObject.SetActive(true);

      Stage stage = m_gameSummary.GetBPGameLogicConfig().StageData;

      //Only have the play again button if the feature flag is true
      if (BingoPop.Get().features.GetValue("play_again_button"))
      {
         playAgainButton.gameObject.SetActive(true);
      }
      else
      {
         playAgainButton.gameObject.SetActive(false);
         // When play again is hidden, the continue button gets a different localized label.
         continueButton.SetText("loc_0625", true);
      }
      


      // Both buttons stay disabled until the reward tally finishes and the delay in Update runs
      // out.
      continueButton.SetState(false, BPButtonColor.BPButtonColors.Grey);
      playAgainButton.SetState(false, BPButtonColor.BPButtonColors.Grey);
      SetupSpecialProgressBar();

      base.Setup();

      // Now that the window is setup, generate the set of rewards to show
      AddRewardSet(m_gameSummary.m_gameRewards);
   }

   public void SetupSpecialProgressBar()
   {
      // Setup special progress
      var config = m_gameSummary.GetBPGameLogicConfig();

      // The bar is shown only when the player started below the stage's maximum stars. For
      // example, starting at 3 of 3 hides it, and AnimateSpecialProgressBar then does nothing.
      isSpecialProgressVisible = m_gameSummary.m_startingStarCount < config.StageData.GetMaxStarCount();

      if (isSpecialProgressVisible)
      {
         int rewardLevel = config.StageData.GetRewardLevelForStarCount(m_gameSummary.m_startingStarCount);
         // The bar starts at the pre-game star count. AnimateSpecialProgressBar later moves it to
         // the current count.
         specialProgressBar.SetPrize(m_gameSummary.m_startingStarCount, rewardLevel, config.StageData);
      }

      specialProgressBar.gameObject.SetActive(isSpecialProgressVisible);
   }

   /// <summary>
   /// Flags the last game's config for a replay, logs the analytics event and hides the window with
   /// no delay.
   /// </summary>
   public void PlayAgainButtonPressed() {
      ((BPGameLogicConfig)m_gameSummary.m_lastGameConfig).m_playAgainRequested = true;

      BingoPop.Get().m_analogController.LogGenericEvent("lobby", "play_again", null);

      Hide(0.0f);
   }

   private void AnimateSpecialProgressBar()
   {
      if (!isSpecialProgressVisible)
      {
         return;
      }

      // Setup special progress
      var config = m_gameSummary.GetBPGameLogicConfig();
      // Reads the stage's current star count, which can be higher than the starting count used in
      // SetupSpecialProgressBar.
      int starCount = config.StageData.GetStarCount();
      int rewardLevel = config.StageData.GetRewardLevelForStarCount(starCount);

      bool didUnlock = specialProgressBar.AnimateToTarget(starCount, rewardLevel);
      specialProgressBar.StartAnimating();

      // An unlock opens the milestone redeem window on top of the summary.
      if (didUnlock)
      {
         GoneFishingMilestoneRedeemView draw = (GoneFishingMilestoneRedeemView)WindowController.InstantiateWindowController(GoneFishingMilestoneRedeemView.PrefabPath);
         draw.Setup(config.StageData, false);
         draw.Show();
      }

      // The star sound plays whenever the bar is visible, whether or not anything was unlocked.
      BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnStarEarned);
   }

   private void OnTallyComplete()
   {
      // Use the actual values that were in our inventory before starting to apply the rewards
      int xp =  BingoPop.Get().Inventory.QuantityOfItem("xp");
      int cash = BingoPop.Get().Inventory.QuantityOfItem("cash");
      int tokens = BingoPop.Get().Inventory.QuantityOfItem("tokens");

      // Setup set these views to the previous values, so passing true animates them up to the
      // current inventory amounts.
      xpProgressBarView.SetValue(xp, true);
      cashItemView.SetValue(cash, true, 0.5f);
      tokenItemView.SetValue(tokens, true, 0.5f);

      // Update counts this down and enables the buttons once it reaches zero.
      m_continueButtonEnableDelay = 0.5f;
   }

   private void EnableContinueButton()
   {
      continueButton.SetState(true, BPButtonColor.BPButtonColors.Blue);
      playAgainButton.SetState(true, BPButtonColor.BPButtonColors.Green);
   }


   public void AddRewardSet(Dictionary<EBPRewardType, List<BPCardCellReward>> rewards)
   {
      DetailedGameSummaryViewIconPanel newPanel = Instantiate(iconPanelTemplate);
      // The panel is parented to the viewport, and the scroll content is then pointed at it.
      newPanel.gameObject.transform.SetParent(scrollRect.viewport.transform, false);
      newPanel.AddRewards(rewards);

      rewardPanels.Enqueue(newPanel);
      // Each call replaces the scroll content, so only the most recently added panel scrolls.
      scrollRect.content = newPanel.gameObject.GetRectTransform();
   }

   override protected void OnShowComplete()
   {
      base.OnShowComplete();

      // Shows the tutorial-completed popup while the JakesShakesTutorial step is still incomplete.
      if (!BingoPop.Get().tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial))
      {
         BingoPop.Get().tutorialController.ShowTutorialCompletedPopup();
      }
   }

   override protected void OnHideComplete()
   {
      base.OnHideComplete();
      // These HUD views were turned on in Setup and are turned off once the window has fully
      // hidden.
      profilePictureView.gameObject.SetActive(false);
      cashItemView.gameObject.SetActive(false);
      tokenItemView.gameObject.SetActive(false);
   }

   override protected void Update()
   {
      base.Update();

      // If there's no panel currently showing, dequeue the next panel in line
      if ( activeRewardPanel == null   &&   rewardPanels.Count > 0 )
      {
         activeRewardPanel = rewardPanels.Dequeue();
         // Auto-hide is requested only when more panels are waiting in the queue, so the last
         // panel stays on screen.
         activeRewardPanel.Show(panelOutPosition.transform.localPosition, rewardPanels.Count > 0, this.summaryTotals
            , AnimateSpecialProgressBar, OnTallyComplete);
         activeRewardPanel.gameObject.SetActive(true);
      }

      // If the active panel is done, delete it and make way for the next panel. (Or the exit panel)
      if (activeRewardPanel != null && activeRewardPanel.IsComplete())
      {
         // Clearing the reference lets the next queued panel start on a later frame.
         Destroy(activeRewardPanel.gameObject);
         activeRewardPanel = null;
      }

      if (m_continueButtonEnableDelay > 0)
      {
         m_continueButtonEnableDelay -= Time.deltaTime;

         // Enables the buttons once, on the frame the delay crosses zero.
         if (m_continueButtonEnableDelay <= 0)
         {
            EnableContinueButton();
         }
      }
   }
}
