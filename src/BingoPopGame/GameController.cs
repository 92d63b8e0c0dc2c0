/*
 * Drives one bingo round between the game logic and the view. NewGame creates and configures the
 * logic with callbacks into this controller. Update ticks the logic each frame and runs the timers
 * for the pre-round countdown and the post-round quit delay. State changes are requested through
 * the Start, Pause and Resume methods, and logic callbacks are forwarded to the view controller
 * when one has been set. NewGame must run before Update or any other call that touches the logic,
 * since m_activeLogic starts null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BingoPopGame;
using Velrilix.Core;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
	public class GameController : VelrilixController
	{
		BPGameLogic m_activeLogic;
		GameViewController m_gameViewController;
		GameSceneController m_gameSceneController;
		
		public BPGameLogicConfig m_gameConfig;
		public BPGameSummaryData m_gameSummaryData;
		/// <summary>
		/// Guards OnGameEnded so QuitGame runs at most once, even though Update keeps calling it
		/// while the round stays over.
		/// </summary>
		bool bIsQuitting = false;
		float m_timeUntilRoundStart = 5.0f;

		/// <summary>
		/// Counts the seconds spent in RoundOver; it is reset when a round starts and after an
		/// extra-calls purchase callback.
		/// </summary>
		float m_timeSinceRoundEnded = 0;
		/// <summary>
		/// Ensures the extra-calls offer is logged at most once per controller.
		/// </summary>
		bool bExtraCallsOffered = false;
		
		public GameController(BPGameSummaryData gameSummaryData)
		{
			m_gameSummaryData = gameSummaryData;
		}


		public void SetGameViewController(GameViewController gameViewController, GameSceneController gameSceneController)
		{
			m_gameSceneController = gameSceneController;
			m_gameViewController = gameViewController;
		}
		
		public void NewGame(BPGameLogicConfig config)
		{
			m_gameConfig = config;

			m_activeLogic = new GameLogicBingo();
			// Callbacks are attached before Configure, and the Waiting state is set before the
			// view hears about the new cards.
			m_activeLogic.SetupCallbacks(OnCellStateChanged, OnCardStateChanged, OnBallCalled, OnPowerupChanged, OnCellRewarded, OnBingosChanged, OnExtraCallsPurchased);

			m_activeLogic.Configure(config, m_gameSummaryData);
			m_activeLogic.SetGameState(BPGameLogic.GameState.Waiting);
			OnGameCreated();
		}
		
		public void StartGameCountdown()
		{
			m_activeLogic.SetGameState(BPGameLogic.GameState.Starting);
			// Replaces the initial 5 second default with the stage's configured countdown.
			m_timeUntilRoundStart = m_gameConfig.StageData.roundStartCountdown;
		}
		public void StartGame()
		{
			m_activeLogic.SetGameState(BPGameLogic.GameState.InProgress);

			m_timeSinceRoundEnded = 0.0f;
		}

		/// <summary>
		/// Leaving RoundOver for ExtraCallsPending stops Update from advancing the quit timer.
		/// ResumeGameCountdown returns to RoundOver with the elapsed time kept.
		/// </summary>
		public void PauseGameCountdown()
		{
			m_activeLogic.SetGameState(BPGameLogic.GameState.ExtraCallsPending);
		}

		public void ResumeGameCountdown()
		{
			m_activeLogic.SetGameState(BPGameLogic.GameState.RoundOver);
		}

		public void OnGameCreated()
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnGameCreated(m_activeLogic.GetCards(), this, m_gameSceneController);
			}
		}

		public void PurchaseExtraCalls()
		{
			m_activeLogic.PurchaseExtraCalls();
		}

		public void OnExtraCallsPurchased(bool bWasPurchased, int numberPurchased)
		{
			if (bWasPurchased)
			{
				m_timeSinceRoundEnded = 0;
			}

				m_timeSinceRoundEnded = 0;
			if (m_gameViewController != null)
			{
				m_gameViewController.OnExtraCallsPurchased(bWasPurchased, numberPurchased);
			}
		}

		
		public void OnRoundStarting(float timeUntilStart)
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnRoundStarting(timeUntilStart);
			}
		}
		
		public void OnRoundEnded(float timeUntilQuit)
		{
			if (m_gameViewController != null)
			{
				// Extra calls are offered only if some remain and, when they are bought through
				// in-app purchase, the network is available.
				bool extraCallsPossible = m_gameConfig.m_availableExtraCalls > 0;
				if(m_gameConfig.m_extraCallsByIAP)
				{
					if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
					{
						extraCallsPossible = false;
					}
				}
				m_gameViewController.OnRoundEnded(timeUntilQuit, extraCallsPossible);
				if (extraCallsPossible && !bExtraCallsOffered)
				{
					bExtraCallsOffered = true;
					LogExtraCallsGameState();
				}
			}
		}

		public void LogExtraCallsGameState()
		{
			// Counts current bingo rewards per reward type name; for example, three rewards of the
			// same type give one entry with value 3.
			Dictionary<string, int> rewardTypesCount = new Dictionary<string, int>();
			List<BPCardCellReward> rewards = m_gameSummaryData.CurrentBingoRewards();
			foreach(BPCardCellReward reward in rewards)
			{
				string rewardname = ((EBPRewardType)reward.RewardType).ToString();
				if (!rewardTypesCount.ContainsKey(rewardname))
				{
					rewardTypesCount.Add(rewardname, 0);
				}
				rewardTypesCount[rewardname]++;
			}

			// Dictionary.Add throws on a repeated key, so side panel collection names must differ
			// from reward type names and from round_id.
			Dictionary<string, object> logData = new Dictionary<string, object>();

			List<string> rewardnames = new List<string>(rewardTypesCount.Keys);
			foreach(string rewardname in rewardnames)
			{
				logData.Add(rewardname, rewardTypesCount[rewardname]);
			}

			if (m_gameViewController.m_sidePanelController != null)
			{
				Dictionary<string, int> sidepanelcollections = m_gameViewController.m_sidePanelController.m_sidePanelCollections.GetCollectionValues();
				List<string> collectionnames = new List<string>(sidepanelcollections.Keys);
				foreach(string collectionname in collectionnames)
				{
					logData.Add(collectionname, sidepanelcollections[collectionname]);
				}
			}
			
			logData.Add("round_id", m_gameConfig.GetRoundID().ToString());
			BingoPop.Get().analytics.SendLegacyLog(GameLogType.Match, "3_more_calls_offered", logData);
		}
		
		public void OnGameEnded()
		{
			//Sometimes RoundOver callback has been called twice, ignore the second
			if (bIsQuitting)
			{
				return;
			}
			
			bIsQuitting = true;
			
			m_gameSceneController.QuitGame();
		}
		
		public void OnBingosChanged(WinnerData winner, bool FirstBingo)
		{
			if (m_gameViewController != null)
			{
				// Only the local player's bingos refresh the summary display, and only a winner's
				// first bingo updates the winners list.
				if (winner.m_isLocalPlayer)
				{
					m_gameViewController.OnPlayerBingosChanged(m_gameSummaryData);
				}

				if (FirstBingo)
				{
					m_gameViewController.OnWinnersChanged(winner);
				}
			}
		}
		
		public void OnCellTouched(int column, int row, int cardIndex)
		{
			m_activeLogic.OnCellTouched(column, row, cardIndex);
		}
		
		protected void OnPowerupChanged(PowerupData powerupData)
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnPowerupChanged(powerupData);
			}
		}
		
		protected void OnBallCalled(IList<BallData> ballData, IList<BallData> nextBallData)
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnBallCalled(ballData, nextBallData);
			}
		}
		
		protected void OnCellStateChanged(CardCellData cellData)
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnCellStateChanged(cellData);
			}
		}
		
		protected void OnCardStateChanged(CardData cardData)
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnCardStateChanged(cardData);
			}
		}
		
		protected void OnCellRewarded(List<CardCellReward> cellRewards)
		{
		}

		public int GetNearBingoCount()
		{
			return m_activeLogic.m_nearBingoCount;
		}

		public BPGameLogic.GameState GetState()
		{
			return m_activeLogic.GetGameState();
		}
		
		public override void Update(float deltaTime)
		{
			m_activeLogic.Update(deltaTime);

			switch(m_activeLogic.GetGameState())
			{
			case BPGameLogic.GameState.Waiting:
				break;
			case BPGameLogic.GameState.Starting:
				
				// The countdown is reported every frame and clamped at zero, and the game starts
				// on the frame it reaches zero.
				m_timeUntilRoundStart -= deltaTime;
				OnRoundStarting(m_timeUntilRoundStart);
				if (m_timeUntilRoundStart < 0)
				{
					m_timeUntilRoundStart = 0;
				}
				
				if (m_timeUntilRoundStart <= 0)
				{
					StartGame();
				}
				break;
			case BPGameLogic.GameState.InProgress:
				break;
			case BPGameLogic.GameState.Idle:
				break;
			case BPGameLogic.GameState.RoundOver:
				m_timeSinceRoundEnded += deltaTime;
				
				// Example: with m_roundEndTime 10 and 4 seconds elapsed, the view is told 6
				// seconds remain; at 10 seconds OnGameEnded runs.
				float timeUntilQuit = GetGameData().m_roundEndTime - m_timeSinceRoundEnded;
				OnRoundEnded(timeUntilQuit);
				
				if (timeUntilQuit <= 0)
				{
					OnGameEnded();
				}
				break;
			case BPGameLogic.GameState.ExtraCallsPending:
				break;

			case BPGameLogic.GameState.ExtraCalls:
				break;

			}
		}

		public BPGameData GetGameData()
		{
			return m_activeLogic.GetGameData();
		}
	}
}
