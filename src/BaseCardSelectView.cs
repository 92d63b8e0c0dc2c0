/*
 * Card-select window that builds or adopts a BPGameLogicConfig, lets the player pick card count
 * and bet, and starts a game. Setup loads stage data, title, payout and the last saved card count
 * and bet into the config. StartGame checks tokens and stage download, picks jackpots, then hides,
 * and every Hide first finalizes feature flags on the config. OnHideComplete picks the outcome:
 * advance the game flow after a start, run the caller's callback after TemporarilyHide, or
 * otherwise return to the lobby and exit the flow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using BingoPopGame;
using Velrilix.Framework.Casual.Goals;

public class BaseCardSelectView : WindowController
{
	/// <summary>
	/// When Setup builds it, this is the same object as BingoPop's m_CurrentGameConfig; bet, card
	/// count and jackpot choices are written into it.
	/// </summary>
	private BPGameLogicConfig m_gameConfig;

	public WindowStateController windowStateController;

	public Text payoutText;

	/// <summary>
	/// Set by a successful StartGame so OnHideComplete advances the game flow instead of leaving to
	/// the lobby.
	/// </summary>
	protected bool pendingStartGame;

	/// <summary>
	/// Set by TemporarilyHide so OnHideComplete neither starts nor exits, and runs
	/// m_onTemporarilyHidden instead.
	/// </summary>
	protected bool pendingViewReturn;

	private System.Action m_onTemporarilyHidden;

	public BPDynamicImage titleBubble;

	protected Stage m_stageData;

    protected Bingo.ReferenceData.RDMode.GameMode gameMode;

	public JackpotStageViewController jackpotController;

	public CardSelectLeaderboardView leaderboardView;

	// to distinguish the lobbyCherrycard and the one in GoalPopup
	public bool m_bIsPrimaryGameEntrance = true;

	protected bool lastIsNetworkAvailable = true;
	
	public void SetGameConfig(BPGameLogicConfig gameConfig)
	{
		this.m_gameConfig = gameConfig;
	}

	public override void Setup()
	{
        // The primary entrance makes a fresh config for the lobby's current stage, and the other
        // entrance reuses the config BingoPop already holds. The config must be in place before
        // SetTitle and the bet setters, which read it.
        if (m_bIsPrimaryGameEntrance)
		    this.ResetGameConfig();
        else
		    m_gameConfig = BingoPop.Get().m_CurrentGameConfig;

		SetStageData();
		SetTitle();

		lastIsNetworkAvailable = BingoPop.Get().m_networkStatus.IsNetworkAvailable();

		gameMode = this.m_stageData.ruleSet;
		// Non-classic modes show a payout range: one bingo at the first bet interval's cost, then
		// that times the stage's max cards, e.g. 50 per bingo with 4 max cards gives "50-200".
		if( gameMode != Bingo.ReferenceData.RDMode.GameMode.Classic )
        {
            int singleBingoPayout = m_stageData.GetBingoCherryAmount(1, m_stageData.CostPerCard(1));
            int totalBingoPayout = singleBingoPayout * m_stageData.GetMaxCards();
			SetPayout(singleBingoPayout.ToString() + "-" + totalBingoPayout);
		}

		// Card count is restored before the bet because SetCardBet passes m_totalCards to the
		// jackpot view.
		SetNumberOfCards(GetLastNumberOfCards());
		SetCardBet(GetLastCardBet());

		base.Setup();
	}

	public void SetPayout(string text)
	{
		if (this.payoutText == null)
		{
			return;
		}

		this.payoutText.text = text;
	}

	virtual protected void SetTitle()
    {
        if (titleBubble != null) {
		    // The sprite path is built from the config's stage reference, so m_gameConfig must
		    // already be set.
		    titleBubble.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + m_gameConfig.StageData.stageRef + "Bubble.png");
        }
	}

	public void ResetGameConfig()
	{
		// Assigns the new config both to BingoPop and to this view, then stamps it with the user's
		// ids and their level at the start.
		BingoPop.Get().m_CurrentGameConfig = m_gameConfig = new BPGameLogicConfig(BingoPop.Get().lobbyController.currentStage);
		m_gameConfig.m_userFacebookID = BingoPop.Get().userController.facebookId;
		m_gameConfig.m_userID = BingoPop.Get().userController.UserID;
		m_gameConfig.m_startingUserLevel = BingoPop.Get().Inventory.Level;
	}

	virtual protected void SetStageData()
	{
		// Keeps any stage already stored and only falls back to the lobby's current stage when
		// none is set.
		if (m_stageData == null)
			m_stageData = BingoPop.Get().lobbyController.currentStage;
		
		if (jackpotController != null)
			jackpotController.Initialize(this.m_stageData);

		if (leaderboardView != null)
		{
			// The leaderboard panel shows only for stages that have leaderboards and no jackpots.
			bool hasJackpots = this.m_stageData.GetAllJackpots().Count > 0;
			this.leaderboardView.gameObject.SetActive(this.m_stageData.HasLeaderboards() && !hasJackpots);
		}
	}

	public virtual bool SetCardBet(int currentBetInterval)
	 {
		// Clamps to 0..betPerCardIncrements, so with 5 increments a request of 7 sets 5 and -1
		// sets 0; the method still returns true, so IncrementBet and DecrementBet at a limit
		// report success with no change.
		int clampedInterval = Mathf.Clamp(currentBetInterval, 0, m_gameConfig.StageData.betPerCardIncrements);
		// Postcards can be earned only while the stage's puzzles are incomplete.
		bool allowPostcards = !m_stageData.ArePuzzlesCompleted();
		m_gameConfig.SetBetInterval(clampedInterval, allowPostcards);

		if (jackpotController != null)
			jackpotController.UpdateJackpotInformation(m_gameConfig.m_currentBetPerCard >= m_gameConfig.StageData.MaxBetPerCard(), m_gameConfig.m_totalCards);

        return true;
	}

	public virtual bool SetNumberOfCards(int numberOfCards)
	{
        m_gameConfig.SetNumberOfCards(numberOfCards);

        if (jackpotController != null)
			jackpotController.UpdateJackpotInformation(m_gameConfig.m_currentBetPerCard >= m_gameConfig.StageData.MaxBetPerCard(), m_gameConfig.m_totalCards);

		return true;
	}

	public Stage GetStageData()
	{
		return m_gameConfig.StageData;
	}

	public void StartGame(int numberOfCards)
	{
		SetNumberOfCards(numberOfCards);
		StartGame();
	}

	// Virtual so subclasses can add additional checks before launching game
	public virtual bool StartGame()
	{
		// Reward distribution is initialized before the checks, so it runs even when the start is
		// refused.
		m_gameConfig.InitializeRewardDistributionLogic();

		int totalCherryCost = CalculateTotalCardCost();
		// Cost is the bet per card times the selected cards; when the player is short, the cherry
		// store opens for that amount and false is returned.
		if (totalCherryCost > BingoPop.Get().Inventory.Tokens)
		{
			BingoPop.Get().lobbyController.ShowImpulseCherryStore(totalCherryCost);
		}
		else if (!m_stageData.IsPackageReady()) 
		{
			// A stage package that is not ready shows a dialog and also ends in false.
			ShowStageNotDownloaded ();
		}
		else
		{
			// Save spent tokens so we can track how much the player is spending overall
			PlayerPrefs.SetInt("last_spent_tokens", totalCherryCost);

			// Set active jackpot based on bet
			if (m_stageData.GetAllJackpots().Count > 0)
			{
				List<int> purchasableJackpots = new List<int>();
				// Get all of the jackpots that player could have active
				List<Jackpot> jackpotsForBet = m_stageData.GetAvailableJackpots(m_gameConfig.m_currentBetPerCard >= m_stageData.MaxBetPerCard(), m_gameConfig.m_totalCards);
				// Default to index 0. This may get against by purchase.
				for (int i = 0; i < jackpotsForBet.Count; i++)
				{
					// One entry per available jackpot, numbered in steps of four, e.g. three
					// jackpots give [0, 4, 8].
					purchasableJackpots.Add(i * 4);
				}
				m_gameConfig.SetJackpots(purchasableJackpots);
			}
			else
			{
				m_gameConfig.SetJackpots(new List<int>());
			}

			// The flag must be set before Hide, because OnHideComplete reads it to advance the
			// game flow.
			pendingStartGame = true;
			Hide();

			return true;
		}

		return false;
	}

	public int GetSingleBingoPayout()
	{
        return m_stageData.GetBingoCherryAmount(1, m_gameConfig.m_currentBetPerCard);
	}

	public int GetLastNumberOfCards()
	{
        return m_gameConfig.GetLastNumberOfCards();
	}

	public int GetLastCardBet()
	{
        return m_gameConfig.GetLastBetInterval();
	}
	
	public int GetSelectedNumberOfCards()
	{
		return m_gameConfig.m_totalCards;
	}

	public int GetMaxCardCount()
	{
        return m_stageData.GetMaxCards();
	}

	public int GetMinCardCount()
	{
		return m_stageData.m_minNumberOfCards;
	}

	public int GetBetInterval()
	{
        return m_gameConfig.m_currentBetInterval;
	}

	public int GetMaxBetInterval()
	{
		return m_stageData.betPerCardIncrements;
	}

	public int GetMaxBetPerCard()
	{
		return m_stageData.CostPerCard(GetMaxBetInterval());
	}

	
	public int GetMinPostcardBet()
	{
		return m_stageData.MinBetForPostcard();
	}

	
	/// <summary>
	/// Total cost of all selected cards at the current bet, e.g. 20 per card with 3 cards gives 60.
	/// </summary>
	public int CalculateTotalCardCost()
	{
		return m_gameConfig.CalculateCurrentBetPerCard() * m_gameConfig.m_totalCards;
	}
	
	public int CalculateCurrentBetPerCard()
	{
		return m_gameConfig.CalculateCurrentBetPerCard();
	}

	public int CalculateCurrentPostcardsPerCard()
	{
        return m_stageData.GetPostcardCount(m_gameConfig.m_currentBetInterval);
	}
	
	public int CalculateGachaTilesPerCard()
	{
        return m_stageData.GetGachaTicketTileCount(m_gameConfig.m_currentBetInterval);
	}

	public int CalculateGachaTicketsPerCard()
	{
        // Tiles per card times tickets per tile, e.g. 2 tiles with 3 tickets each give 6.
        return m_stageData.GetGachaTicketTileCount(m_gameConfig.m_currentBetInterval) * m_stageData.gachaTicketsPerTile;
	}

	public bool IsAbleToPlay()
	{
		// Compares the full cost of every selected card with the player's tokens; when short, the
		// cherry store opens and false is returned.
		int costForOneCard = CalculateTotalCardCost();
		if (costForOneCard > BingoPop.Get().Inventory.Tokens)
			{
			BingoPop.Get().lobbyController.ShowImpulseCherryStore(costForOneCard);
			return false;
			}

		return true;
	}


	public bool IncrementBet()
	{
		int newBetInterval = GetBetInterval() + 1;
		return SetCardBet(newBetInterval);
	}

	public bool DecrementBet()
	{
		int newBetInterval = GetBetInterval() - 1;
		return SetCardBet(newBetInterval);
	}

	public virtual void FinalizeGameConfiguration()
	{
		m_gameConfig.m_eGameMode = gameMode;
		m_gameConfig.m_riggedGameData = BingoPop.Get().riggedGames.CheckForRiggedGame();
		// The new RNG is never enabled for SpecialObject games, whatever the feature flag says.
		m_gameConfig.m_rngFeatureEnabled = BingoPop.Get().features.GetValue("new_bingo_rng") && (m_gameConfig.m_eGameMode != Bingo.ReferenceData.RDMode.GameMode.SpecialObject);
		m_gameConfig.m_quickDaubFeatureEnabled = BingoPop.Get().features.GetValue("quick_daub");
		// Hints are enabled only for players who started below level 5, with the feature on and
		// auto-daub off.
		m_gameConfig.m_hintsEnabled = m_gameConfig.m_startingUserLevel < 5 && BingoPop.Get().features.GetValue("hints_new_players") && !m_gameConfig.UseAutoDaub();
	}


	public virtual void OnPuzzlePiecesChanged()
	{
	}

	
	public void TemporarilyHide(System.Action onHidden = null)
	{
		pendingViewReturn = true;
		m_onTemporarilyHidden = onHidden;
		this.Hide();
	}


	public override void Hide(float delay = 0)
	{
		// Every hide, including closing without starting, writes mode and feature flags into the
		// config first.
		FinalizeGameConfiguration();
		base.Hide(delay);
	}
	
	public override void Show(float delay = 0)
	{
			base.Show(delay);
	}

	public static GenericWindowView ShowStageNotDownloaded()
	{
		// Static, so it needs no view instance; the dialog closes itself when confirmed.
		GenericWindowView view = (GenericWindowView) GenericWindowView.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
		view.Setup ("BP#Sorry, this stage hasn't downloaded yet!\nPlease come back later.", "Sprites/Dialogs/Modals/uhOh", false, "BP#Ok");
		view.SetAutoCloseOnConfirm(true);
		view.Show();
		return view;
	}

	override protected void OnHideComplete()
	{
		// A start continues the flow, a plain close returns to the lobby and exits the flow, and a
		// temporary hide does neither.
		if (pendingStartGame)
		{
			BingoPop.Get().gameFlowController.GoToNextStep();
			pendingStartGame = false;
		}
		else if (!pendingViewReturn)
		{
			BingoPop.Get().viewStackController.TransitionTo(LobbySceneController.sceneName, true);
			BingoPop.Get().gameFlowController.ExitFlow();
		}

		// Base completion runs before the temporary-hide callback, so the callback sees the window
		// fully hidden.
		base.OnHideComplete();

		if (pendingViewReturn)
		{
			pendingViewReturn = false;
			// The callback is cleared before it runs, so a callback that hides the window again
			// can register a new one without it being wiped.
			System.Action onHidden = m_onTemporarilyHidden;
			m_onTemporarilyHidden = null;
			if (onHidden != null)
				onHidden();
		}
	}
}
