/*
 * Runs a pre-game step that asks the player to bet enough per card to earn postcard pieces.
 * ShouldSkip loads the stage and game config first, and skips with a pending start when the stage
 * has no puzzles or the current bet already yields postcards. Setup records the starting bet so
 * Play can restore it. Each bet change refreshes the total cost and the postcards-per-card
 * display.
 */
using System;
using UnityEngine;
using Bingo.ReferenceData;

public class HighStakesSpendMoreView : BaseCardSelectView 
{
	public static string HighStakesBuyPowerupsViewPrefab = "Prefabs/LobbyView/HighStakes/HighStakesSpendMoreView";

	public BetsPerCardView betView;

	public ItemsPerCardView itemsPerCardView;

	public GameObject cherryHudView;

	public BPText bodyText;

	public BPText totalCherryCost;

	private int startingBetInterval;

	public override bool ShouldSkip()
	{
		SetStageData();
		SetGameConfig(BingoPop.Get().m_CurrentGameConfig);
		
		if (m_stageData.GetTotalPuzzleCount() == 0 || CalculateCurrentPostcardsPerCard() != 0)
		{
			pendingStartGame = true;
			return true;
		} 
		return base.ShouldSkip();
	}

	public override void Setup()
	{
	    m_bIsPrimaryGameEntrance = false;
        base.Setup();
		SetBackButtonAsCloseButton();
		startingBetInterval = GetLastCardBet();
		// Bet scaling is enabled once the inventory level reaches the level read from the settings
		// string.
		int minBetLevel = Convert.ToInt32(BingoPop.Get().gameSettings.GetString("betscaling_unlock_level"));
		bool enableBetScaling = false;

		if (BingoPop.Get().Inventory.Level >= minBetLevel)
		{
			enableBetScaling = true;
		}
		
		betView.Setup(enableBetScaling, this);
		bodyText.SetText("Bet at least " + GetMinPostcardBet() + " Cherries per card to access Puzzle pieces!");
		AddToForeground (cherryHudView);
	}

	public void PlayButtonClicked(bool updateBid)
	{
		// Declining restores the bet from Setup through the base method, so the override's view
		// refresh is not run.
		if (!updateBid)
		{
			base.SetCardBet(startingBetInterval);
		}
		StartGame();
	}

	public override bool SetCardBet(int currentBetInterval)
	{
		bool result = base.SetCardBet(currentBetInterval);
		UpdateViews();
		return result;
	}

	protected override void OnHideComplete()
	{
		// Hiding without a pending start steps the game flow back instead of continuing into the
		// game.
		if (!pendingStartGame)
		{
			BingoPop.Get().gameFlowController.GoToPreviousStep();
		} 
		else
		{
			base.OnHideComplete();
		}
	}

	private void UpdateViews()
	{
		OnUpdateTotalCost();
		itemsPerCardView.UpdateItemDisplay("postcards", CalculateCurrentPostcardsPerCard());
	}

	private void OnUpdateTotalCost()
	{
		totalCherryCost.SetText(CalculateTotalCardCost().ToString(), false, true);
	}
}
