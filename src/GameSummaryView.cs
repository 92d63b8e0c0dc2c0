/*
 * Shows the end-of-round summary. Setup chooses what the totals display (map pieces, stars or
 * puzzle pieces) from the stage's rules, drives the special-star progress bar, queues a panel of
 * the round's rewards and shows a jackpot line when one was won. Queued panels are shown one at a
 * time by Update, which destroys each one once it reports complete before taking the next. Update
 * reads m_gameSummary whenever a panel is queued, so Setup must come first.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSummaryView : WindowController
{
    public GameSummaryViewTotals summaryTotals;
    public UnityEngine.UI.ScrollRect iconPanelScrollContainer;
    public GameSummaryViewIconPanel iconPanelTemplate;
    public UnityEngine.GameObject panelInPosition;
    public UnityEngine.GameObject panelOutPosition;
    public GameSummaryViewDebug DebugOutput;
    public GameSummaryViewSpecialProgress specialProgressBar;
    public UnityEngine.GameObject m_jackpotContainer;
    public UnityEngine.UI.Text m_jackpotTitle;
    public UnityEngine.UI.Text m_jackpotAmount;

    protected BingoPopGame.GameSummaryData m_gameSummary;
    protected GameSummaryViewIconPanel activeRewardPanel;
    /// <summary>
    /// Panels wait here until Update shows them; activeRewardPanel is the one currently on screen.
    /// </summary>
    protected Queue<GameSummaryViewIconPanel> rewardPanels = new Queue<GameSummaryViewIconPanel>();

    public static string Prefab = "Prefabs/GameSummary/GameSummaryView";

    public GameSummaryView()
    {
    }

    public override void Awake()
	{
		base.Awake();

		// The template stays inactive; Update activates each clone when its turn comes.
		iconPanelTemplate.gameObject.SetActive(false);
        DebugOutput.gameObject.SetActive(false);
    }

    public void Setup(BingoPopGame.GameSummaryData summaryData, string theme)
    {
        m_gameSummary = summaryData;

        Bingo.ReferenceData.Stage stageData = m_gameSummary.m_lastGameConfig.StageData;
        // Special-object stages show map pieces if the stage has map tiers and stars if not; all
        // other stages show puzzle pieces.
        bool usesMap = stageData.ruleSet == Bingo.ReferenceData.RDMode.GameMode.SpecialObject;
        if (usesMap == true)
        {
            summaryTotals.m_mapPieceItemName = ItemConstants.TreasureMap.Unmerged(stageData.stageRef);

            if (stageData.mapTiers.Count > 0)
            {
                summaryTotals.ShowMapPieces();
            }
            else
            {
                summaryTotals.ShowStars();
            }
        }
        else
        {
            summaryTotals.ShowPuzzlePieces();
        }

        SetupSpecialProgress();

        base.Setup();

        AddRewardSet(m_gameSummary.m_gameRewards, false);

        // Hidden by default and shown only when a matching jackpot is found below.
        m_jackpotContainer.SetActive(false);

        if (BingoPop.Get() != null)
        {
            Bingo.ReferenceData.Jackpots jackpots = BingoPop.Get().jackpots;

            // Needs both a won-jackpot count and a Jackpot entry in the rewards.
            if (jackpots != null &&
                m_gameSummary.m_TotalJackpotsWon > 0 &&
                m_gameSummary.m_gameRewards.ContainsKey(Bingo.ReferenceData.RDRewardGroup.eRewardType.Jackpot))
            {
                Bingo.ReferenceData.Jackpot jackpot = jackpots.GetJackpotForNumberOfJackpotsWon(stageData, m_gameSummary.m_lastGameConfig.m_currentBetPerCard, m_gameSummary.m_lastGameConfig.m_totalCards, m_gameSummary.m_TotalJackpotsWon);

                if (jackpot != null)
                {
                    m_jackpotContainer.SetActive(true);

                    m_jackpotTitle.text = jackpot.Name + " Jackpot:";
                    // The amount comes from the first tokens reward in the jackpot list; if there
                    // is none, the text keeps its existing value.
                    foreach (GameRewardData gameRewardData in m_gameSummary.m_gameRewards[Bingo.ReferenceData.RDRewardGroup.eRewardType.Jackpot])
                    {
                        if (gameRewardData.m_rewardData.ItemName == "tokens") {
                            m_jackpotAmount.text = gameRewardData.m_rewardData.GetQuantity().ToString();
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the bar when the stage has no special-object config or the player started at the
    /// maximum star count. Otherwise it sets the prize for the starting count and animates to the
    /// current one, opening the milestone window when AnimateToTarget reports a new prize. Once the
    /// bar is shown, the sound plays and the delta is reported even when the delta is 0.
    /// </summary>
    public void SetupSpecialProgress()
    {
        if (m_gameSummary.m_lastGameConfig.StageData.m_specialObjectStageConfig == null ||
            m_gameSummary.m_startingStarCount >= m_gameSummary.m_lastGameConfig.StageData.m_specialObjectStageConfig.GetMaxStarCount())
        {
            specialProgressBar.gameObject.SetActive(false);
            return;
        }

        int starCount = m_gameSummary.m_lastGameConfig.StageData.m_specialObjectStageConfig.GetStarCount();
        int starCountDelta = starCount - m_gameSummary.m_startingStarCount;

        specialProgressBar.gameObject.SetActive(true);

        int startRewardLevel = m_gameSummary.m_lastGameConfig.StageData.m_specialObjectStageConfig.GetRewardLevelForStarCount(m_gameSummary.m_startingStarCount);
        specialProgressBar.SetPrize(m_gameSummary.m_startingStarCount, startRewardLevel, m_gameSummary.m_lastGameConfig.StageData);

        int targetRewardLevel = m_gameSummary.m_lastGameConfig.StageData.m_specialObjectStageConfig.GetRewardLevelForStarCount(starCount);
        bool reachedNewPrize = specialProgressBar.AnimateToTarget(starCount, targetRewardLevel);

        if (reachedNewPrize)
        {
            GoneFishingMilestoneRedeemView milestoneView = (GoneFishingMilestoneRedeemView)InstantiateWindowController(GoneFishingMilestoneRedeemView.PrefabPath, -1, WindowView.WindowTheme.Unset);

			milestoneView.Setup(m_gameSummary.m_lastGameConfig.StageData, false);

			milestoneView.Show();
        }

        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnStarEarned, -1, SoundCategory.SFX);

        // add the star count to the summary
        summaryTotals.ReportReward("CustomSpecialStar", starCountDelta);
    }

    /// <summary>
    /// Each call queues a new panel, and the scroll view's content switches to the newest panel.
    /// </summary>
    public void AddRewardSet(Dictionary<Bingo.ReferenceData.RDRewardGroup.eRewardType, List<GameRewardData>> rewards, bool showIndividualItems)
    {
        GameSummaryViewIconPanel panel = Instantiate<GameSummaryViewIconPanel>(iconPanelTemplate);
        panel.gameObject.transform.SetParent(iconPanelScrollContainer.gameObject.transform, false);
        panel.AddRewards(rewards, showIndividualItems);
        rewardPanels.Enqueue(panel);

        iconPanelScrollContainer.content = panel.gameObject.GetRectTransform();
    }

    protected override void OnShowComplete()
    {
        base.OnShowComplete();

        if (!BingoPop.Get().tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawWelcomeMessage)) {
            BingoPop.Get().tutorialController.ShowTutorialCompletedPopup();
        }
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();
    }

    protected override void Update()
    {
        base.Update();

        // A new panel is taken only after the previous one has been destroyed; numBingos is the
        // sum of the values in GetAllBingos.
        if (activeRewardPanel == null && rewardPanels.Count > 0)
        {
            Dictionary<int, int> allBingos = m_gameSummary.GetAllBingos();
            int numBingos = 0;
            foreach (int numTimesAchievedBingo in allBingos.Keys)
            {
                numBingos += allBingos[numTimesAchievedBingo];
            }

            activeRewardPanel = rewardPanels.Dequeue();
            // The flag passed after the out position tells the panel whether more panels are still
            // queued.
            activeRewardPanel.Show(panelInPosition.transform.localPosition, Vector2.zero, panelOutPosition.transform.localPosition, rewardPanels.Count > 0, summaryTotals, numBingos);
            activeRewardPanel.gameObject.SetActive(true);
        }

        if (activeRewardPanel != null && activeRewardPanel.IsComplete())
        {
            Object.Destroy(activeRewardPanel.gameObject);
            activeRewardPanel = null;
        }
    }
}
