/*
 * Runs a scratcher round: it builds a GameLogicScratchers, wires its callbacks, and forwards card,
 * cell, ball and bingo events to the view controller when one is set. Tiles feed it through
 * ScratchNumber, which appends to the game data's scratched list that the logic later calls as
 * balls. They also feed it through OnPowerupScratched, which scratches undaubed numbers from the
 * first card. SetScratcherViewController should run before NewGame, because OnGameCreated sets up
 * cards only when a view controller exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using BingoPopGame;

public class ScratcherController
{
	public enum PowerupType : int
	{
		None,
		SingleDaub,
		DoubleDaub,
	}

	// Stores the settings for the active game
	public BPGameLogicConfig m_gameConfig;
	public BPGameSummaryData m_gameSummaryData;

	private ScratcherViewController m_gameViewController = null;
	private ScratcherSceneController m_gameSceneController = null;
	private BPGameLogic m_activeLogic;

	// Abandon connection helper
	private bool bIsQuitting = false;

	/// <summary>
	/// Counts cherry tiles scratched this game, and NewGame sets it back to zero.
	/// </summary>
	private int m_numRewardTiles;

	public ScratcherController(BPGameSummaryData gameSummaryData)
	{
		m_gameSummaryData = gameSummaryData;
	}

	public void NewGame(BPGameLogicConfig config)
	{
		m_numRewardTiles = 0;
		m_gameConfig = config;

		// Create a new logic instance
		// Create the game logic
		m_activeLogic = new GameLogicScratchers();
		// Always hook the callbacks first since they define the interface
		m_activeLogic.SetupCallbacks(OnCellStateChanged, OnCardStateChanged, OnBallCalled, OnPowerupChanged, OnCellRewarded, OnBingosChanged, OnExtraCallsPurchased);
		// Configure the game data
		m_activeLogic.Configure(config, m_gameSummaryData);

		// Reset game states
		m_activeLogic.SetGameState(BPGameLogic.GameState.Waiting);

		// Runs after Configure because it reads the cards that Configure created.
		OnGameCreated();
	}

	/// <summary>
	/// Reports only whether QuitGame has been called, not the logic's game state.
	/// </summary>
	public bool IsFinished
	{
		get { return bIsQuitting; }
	}

	public void ScratchNumber(int nNumber)
	{
		GameDataScratchers data = m_activeLogic.GetGameData() as GameDataScratchers;
		if (null == data)
		{
			Debug.Log("Scratcher game does not have scratcher data");
			return;
		}
		data.AddScratchedNumber(nNumber);
	}

	public void OnExtraCallsPurchased(bool bWasPurchased, int count)
	{
	}

	/// <summary>
	/// Only the first card, m_bingoCards[0], is checked. It returns false with a log when the game
	/// data or card is not the scratcher type.
	/// </summary>
	public bool IsGoodDaub(int nNumber)
	{
		GameDataScratchers data = m_activeLogic.GetGameData() as GameDataScratchers;
		if (null == data)
		{
			Debug.Log("Scratcher game does not have scratcher data");
			return false;
		}
		CardDataScratchers card = data.m_bingoCards[0] as CardDataScratchers;
		if (null == card)
		{
			Debug.Log("Card data does not have scratcher extensions");
			return false;
		}
		return card.IsOnCard(nNumber);
	}

	/// <summary>
	/// Used for one line initialization in ScreenControl in Awake()
	/// </summary>
	public void SetScratcherViewController(ScratcherViewController gameViewController, ScratcherSceneController gameSceneController)
	{
		m_gameSceneController = gameSceneController;
		m_gameViewController = gameViewController;
	}

	/// <summary>
	/// Updates the game state/logic.
	/// Poll logic every update
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void Update(float deltaTime)
	{
		// Update the game logic
		m_activeLogic.Update(deltaTime);

		// Process high level state logic
		switch (m_activeLogic.GetGameState())
		{
			case BPGameLogic.GameState.Waiting:
				break;
			case BPGameLogic.GameState.Starting:
				// A Starting state is moved to InProgress on the next Update poll after the logic
				// enters it.
				StartGame();
				break;
			case BPGameLogic.GameState.InProgress:
				break;
			case BPGameLogic.GameState.Idle:
				break;
			case BPGameLogic.GameState.RoundOver:
				break;
			case BPGameLogic.GameState.ExtraCalls:
				break;
		}
	}

	private void OnGameCreated()
	{
		if (null != m_gameViewController)
		{
			m_gameViewController.SetupBingoCards(m_activeLogic.GetCards(), m_gameConfig);
			m_gameViewController.SetupPuzzles(m_gameConfig.StageData);
		}
	}

	public static bool HasScratchCards()
	{ 
		return BingoPop.Get().Inventory.QuantityOfItem("bingo_scratcher") > 0;
	}

	public void OnCherryScratched()
	{
		m_numRewardTiles++;
	}

	public bool OnPowerupScratched(PowerupType powerup)
	{
		switch (powerup)
		{
			case PowerupType.SingleDaub:
				BPGameData gameData = m_activeLogic.GetGameData();
				// SingleDaub scratches the number of an undaubed cell on the first card, so the
				// powerup always hits that card. DoubleDaub requests up to two unique cells and
				// scratches however many come back.
				CardCellData cell = gameData.m_bingoCards[0].GetUndaubbedCell();
				ScratchNumber(cell.m_callNumber);
				break;

			case PowerupType.DoubleDaub:
				BPGameData gameData2 = m_activeLogic.GetGameData();
				List<CardCellData> cells = gameData2.m_bingoCards[0].GetUniqueUndaubbedCells(2);
				for (int i = 0; i < cells.Count; ++i)
				{
					ScratchNumber(cells[i].m_callNumber);
				}
				break;

			case PowerupType.None:
			default:
				// Only None or an unlisted value returns false, and the tile shows that as a bad
				// daub.
				return false;
		}
		return true;
	}

	public void StartGame()
	{
		m_activeLogic.SetGameState(BPGameLogic.GameState.InProgress);
	}

	public void QuitGame()
	{
		// Repeat calls return early, so the scene controller's QuitGame runs at most once.
		if (bIsQuitting)
		{
			return;
		}
		bIsQuitting = true;
		if (null != m_gameSceneController)
		{
			m_gameSceneController.QuitGame();
		}
	}

	#region Game Callbacks

	protected void OnCellRewarded(List<CardCellReward> cellRewards)
	{
		// Scratchers has no rewards per cell daubed
	}

	public void OnBingosChanged(WinnerData winner, bool firstBingo)
	{
		if (null != m_gameViewController)
		{
			int totalBingos = m_activeLogic.GetGameData().GetTotalRoundBingos();
			m_gameViewController.PlayerBingosChanged(firstBingo);
		}
	}

	public void OnCellTouched(int column, int row, int cardIndex)
	{
	}

	protected void OnPowerupChanged(PowerupData powerupData)
	{
	}

	/// <summary>
	/// Each called ball is sent to the view as its call number, one view call per ball.
	/// </summary>
	protected void OnBallCalled(IList<BallData> ballData, IList<BallData> nextBallData)
	{
		if (null != m_gameViewController)
		{
			// There may be multiple daubed balls
			foreach (var ball in ballData)
			{
				// Scratchers does not have an animation for calling a ball
				m_gameViewController.OnBallCalled(ball.m_callNumber);
			}
		}
	}

	public void OnCellStateChanged(CardCellData cellData)
	{
		if (null != m_gameViewController)
		{
			m_gameViewController.OnCellStateChanged(cellData);
		}
	}

	protected void OnCardStateChanged(CardData cardData)
	{
		if (null != m_gameViewController)
		{
			m_gameViewController.OnCardStateChanged(cardData);
		}
	}
	#endregion
}
