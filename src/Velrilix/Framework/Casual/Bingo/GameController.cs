/*
 * Owns the active game logic and relays its events to the view, linking logic, view, scene and
 * audio. NewGame builds the logic, wires the callback bundle, configures the logic and puts it in
 * Waiting. StartGameCountdown moves to Starting, and Update counts that down into InProgress.
 * After RoundOver, Update counts toward the game data's round end time and quits the scene once.
 * Most forwarders act only when a view controller is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo
{
	// This is a ukenframework object which is the base of this game.
	// also known as the "model" in MVC terms.
    public class GameController : VelrilixController
    {
		/// <summary>
		/// Null until NewGame runs; while it is null, Update logs an error and returns.
		/// </summary>
		protected GameLogic m_activeLogic;
		protected GameViewController m_gameViewController;
		private GameSceneController m_gameSceneController;
		private VelrilixSoundController m_audioController;
		public GameLogicConfig m_gameConfig;
		public GameSummaryData m_gameSummaryData;

		/// <summary>
		/// Makes OnGameEnded quit the scene only once. Update keeps reaching RoundOver with a
		/// non-positive time on every later frame.
		/// </summary>
		private bool bIsQuitting = false;
        private float m_timeSinceRoundEnded = 0f;
        /// <summary>
        /// Seconds left in the Starting countdown; StartGameCountdown resets it to 5.
        /// </summary>
        private float m_timeUntilRoundStart = 5f;
        
        public GameController(GameSummaryData gameSummaryData)
        {
            m_gameSummaryData = gameSummaryData;
        }
        
        public void SetControllers(GameViewController gameViewController, GameSceneController gameSceneController, VelrilixSoundController audioController)
        {
            m_gameSceneController = gameSceneController;
            m_gameViewController = gameViewController;
            m_audioController = audioController;
        }
        
        protected virtual GameLogic CreateGameLogic()
        {
            // Subclasses override this to supply different logic.
            return new TimedBingoLogic();
        }
        
        public virtual BingoCallbackData CreateCallbackData()
        {
            // Each callback points at a forwarding method on this controller, so logic events
            // reach the view through the matching handler below. Overriding lets a subclass swap
            // individual handlers.
            BingoCallbackData dataCalls = new BingoCallbackData
            {
                m_cellCallbacks = new CellCallbackData
                {
					m_OnCellStateChanged = OnCellStateChanged,
					m_OnCellRewardAdded = OnCellRewardAdded
				},
                m_cardCallbacks = new CardCallbackData
                {
					m_OnCardStateChanged = OnCardStateChanged,
					m_OnBallCalled = OnBallCalled,
					m_OnBingosChanged = OnBingosChanged
				},
                m_powerupCallbacks = new PowerupCallbackData
                {
					m_OnPowerupActivated = OnPowerupActivated,
					m_OnPowerupLevelChanged = OnPowerupLevelChanged
				}
            };

			return dataCalls;
        }

		public virtual void NewGame(GameLogicConfig config)
		{
			m_gameConfig = config;
			m_activeLogic = CreateGameLogic();
            
            //setup the callbacks to pass back up to the view from the logic
            BingoCallbackData dataCalls = CreateCallbackData();

			// Callbacks are installed before Configure and the first state change, so handlers
			// already exist if those calls raise events.
			m_activeLogic.SetupCallbacks(dataCalls);
            
			// configure the game logic with raw parameters, and game data object
            m_activeLogic.Configure(config, m_gameSummaryData);

            // initialize the game state
            m_activeLogic.SetGameState(GameLogic.GameState.Waiting);
            
            // make sure the UI is set up
            OnGameCreated();
        }
		


		public void StartGameCountdown()
		{
			m_activeLogic.SetGameState(GameLogic.GameState.Starting);
			// Resets the countdown so each countdown starts from a full five seconds.
			m_timeUntilRoundStart = 5;
		}


		public void StartGame()
		{
			m_activeLogic.SetGameState(GameLogic.GameState.InProgress);
			// Zeroing here makes the RoundOver timer measure from the end of this round, not a
			// previous one.
			m_timeSinceRoundEnded = 0;
		}
		
		public void OnGameCreated()
		{
			if(m_gameViewController != null)
			{
				// Cards are read after Configure, so the view is built from the cards the
				// configured logic holds.
				m_gameViewController.OnGameCreated(m_activeLogic.GetCards(), this, m_gameSceneController, m_audioController);
			}
		}
		
		public void OnRoundStarting(float timeUntilStart)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnRoundStarting(timeUntilStart);
			}
		}

		public void OnRoundEnded(float timeUntilQuit)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnRoundEnded(timeUntilQuit);
			}
		}

		public virtual void OnGameEnded()
		{
            if(bIsQuitting == true)
            {
				return;
            }
            
			bIsQuitting = true;
			// Used without a null check, so SetControllers must supply a scene controller before
			// the round ends.
			m_gameSceneController.QuitGame();
		}

		public virtual void OnBingosChanged(int nNumBingos)
		{
			if (m_gameViewController != null)
			{
				// The payout total comes from the summary data, and the view receives it together
				// with the bingo count.
				int totalPayout = m_gameSummaryData.GetTotalBingoPayout();
				m_gameViewController.OnBingosChanged(nNumBingos, totalPayout);
			}
		}

		public virtual void OnCellRewardAdded(CardCellData cellData)
		{
			if (m_gameViewController != null)
			{
				m_gameViewController.OnCellRewardAdded(cellData);
			}
		}		

		public virtual void OnPowerupsRolled(List<PowerupData> pds)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnPowerupsRolled(pds);
			}
		}
		
		public virtual void OnPowerupActivated(PowerupData pd)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnPowerupActivated(pd);
			}
		}

		public virtual void OnPowerupLevelChanged(PowerupData pd)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnPowerupLevelChanged(pd);
			}
		}
		
		public void OnCellTouched(int column, int row, int cardIndex)
		{
			//Left in only if cell touch behavior is needed 
			m_activeLogic.OnCellTouched(column, row, cardIndex);
		}

		/// <summary>
		/// Passes both the balls just called and the upcoming balls straight to the view.
		/// </summary>
		protected void OnBallCalled(List<BallData> ballData, List<BallData> nextBallData)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnBallCalled(ballData, nextBallData);
			}
		}

		/// <summary>
		/// Only the cell is forwarded; a subclass override can also act on validateBingo.
		/// </summary>
		protected virtual void OnCellStateChanged(CardCellData cellData, bool validateBingo)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnCellStateChanged(cellData);
			}
		}

		protected void OnCardStateChanged(CardData cardData)
		{
			if(m_gameViewController != null)
			{
				m_gameViewController.OnCardStateChanged(cardData);
			}
		}

		public int UpdateNearBingos()
		{
			return m_activeLogic.UpdateNearBingos();
		}

		public int GetPowerupInterval()
		{
			return m_activeLogic.GetPowerupInterval();
		}
		
        public GameLogic.GameState GetState()
        {
            return m_activeLogic.GetGameState();
        }
        
        public override void Update(float deltaTime)
        {
            if (m_activeLogic == null)
            {
                Debug.LogError("Game logic is null!");
                return;
            }
            
            m_activeLogic.Update(deltaTime);
            
            // The logic updates first, so a state change it makes this frame is handled in the
            // same frame.
            switch (m_activeLogic.GetGameState())
            {
                case GameLogic.GameState.Waiting:
                    // waiting for players to show up, if applicable

                    break;
                case GameLogic.GameState.Starting:
                {
                    // Example: at 60 frames per second each frame subtracts about 0.0167, so from
                    // 5 seconds the round starts after about 300 frames.
                    m_timeUntilRoundStart -= deltaTime;
                    OnRoundStarting(m_timeUntilRoundStart);
                    if (m_timeUntilRoundStart < 0.0f)
                    {
                        m_timeUntilRoundStart = 0.0f;
                    }
                    if (m_timeUntilRoundStart <= 0.0f)
                    {
                        StartGame();
                    }
					break;
				}	
				case GameLogic.GameState.InProgress:
				{
                    // while the game logic is running, it'll update normally, checking for bingos. 
					break;
				}
                case GameLogic.GameState.Idle:
                    break;
				case GameLogic.GameState.RoundOver:
				{
					m_timeSinceRoundEnded += deltaTime;
					// Example: with m_roundEndTime of 3 and 1.2 seconds elapsed, 1.8 seconds
					// remain. The view gets this value every frame, and the game ends once it
					// reaches zero or below.
					var timeUntilQuit = m_activeLogic.GetGameData().m_roundEndTime - m_timeSinceRoundEnded;
					OnRoundEnded(timeUntilQuit);
					if (timeUntilQuit <= 0f)
					{
						OnGameEnded();
					}
					break;
				}
            }
		}
	}
}
