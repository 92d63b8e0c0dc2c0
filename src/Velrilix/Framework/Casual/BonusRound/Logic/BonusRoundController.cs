using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Audio;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.BonusRound.GameScene;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	/// <summary>
	/// Drives one play-through of a bonus round. It creates the logic, forwards the start signal
	/// and round ends to it, and asks the scene to quit once the logic reaches BonusOver.
	/// </summary>
	public class BonusRoundController : VelrilixController
	{
		protected BonusRoundLogic m_activeLogic;
		protected BonusRoundViewController m_viewController; // our view
		protected BonusRoundSceneController m_sceneController; // our scene
		protected VelrilixSoundController m_audioController;       // our audio
		public BonusRoundLogicConfig m_config;		   // our config for this specific play-through of a bonus round
		public BonusRoundSummaryData m_summaryData;    // the information we send back to the base round, such as rewards won
		private bool m_bIsQuitting = false;			   // bool if we're in the process of shutting down
		private bool m_bAdvance = false;			   // should we jump to the next part?
		private float m_fTimeUntilRoundStart = 5.0f;   // our timer that's supposed to simulate some round time in order to fill out our analytics


		public BonusRoundController(BonusRoundSummaryData summaryData)
		{
			m_summaryData = summaryData;
		}

		public void SetControllers(BonusRoundViewController gameViewController, 
								   BonusRoundSceneController gameSceneController,
								   VelrilixSoundController audioController)
		{
			m_sceneController = gameSceneController;
			m_viewController = gameViewController;
			m_audioController = audioController;
		}

		/// <summary>
		/// Factory method to create the matching logic for this controller
		/// </summary>
		protected virtual BonusRoundLogic CreateGameLogic()
		{
			return new FiftyFiftyLogic();
		}

		/// <summary>
		/// Signal from our player-driven behaviour that it's time to go
		/// </summary>
		public void OnSignalStart()
		{
			if(IsReadyForInput())
			{
				PlayRound();
			}
			else
			{
				Debug.Log("Logic not ready to play");
			}
		}

		public virtual void NewGame(BonusRoundLogicConfig config)
		{
			m_config = config;					
			// Logic is recreated on every call, so each NewGame starts from round zero with new
			// callbacks.
			m_activeLogic = CreateGameLogic();

			BonusRoundCallbackData callbacks = new BonusRoundCallbackData
			{
				m_onGameStarted = null, // not using this
				m_onRoundEnded = OnRoundEnded,
				m_onRoundStarted = null, // not using this	
			};

			// Callbacks must be in place before any round plays, since the logic forwards every
			// round end through them.
			m_activeLogic.SetupCallbacks(callbacks);
			// Configure must run before SetGameState, which reads the round number from the data
			// it creates.
			m_activeLogic.Configure(config, m_summaryData);

			// Waiting is one of the two states IsReadyForInput accepts, so the next start signal
			// plays the first round.
			m_activeLogic.SetGameState(BonusRoundLogic.BonusRoundState.Waiting); // this starts the game
			
			OnGameCreated();
		}

		public bool IsReadyForInput()
		{
			// Input is accepted only while the logic sits in Waiting or RoundEndWaiting.
			return m_activeLogic != null && m_activeLogic.IsReady();
		}

		public void PlayRound()
		{
			m_activeLogic.SetGameState(BonusRoundLogic.BonusRoundState.RoundStarting);
		}

		public void OnGameCreated()
		{
			if(m_viewController != null)
			{
				m_viewController.OnGameCreated(this, m_sceneController, m_audioController);
			}
		}

		public virtual void OnRoundEnded(int nRound, BonusRoundData.WinResult result)
		{
			if(m_viewController != null)
			{
				m_viewController.OnRoundEnded(nRound, result);
			}

			int currentRound = m_activeLogic.GetCurrentRoundNumber();
			int totalRounds = m_activeLogic.GetTotalRounds();

			// Round indexes are zero-based and still point at the round just played, so with 3
			// rounds index 2 ends the bonus. A loss ends it at once.
			if(currentRound >= totalRounds - 1 || !result.m_win)
			{
				// PresentationFinished later moves this on to BonusOver, which Update turns into a
				// quit.
				m_activeLogic.SetGameState(BonusRoundLogic.BonusRoundState.BonusEndWaiting);
			}
			else
			{
				m_activeLogic.SetGameState(BonusRoundLogic.BonusRoundState.RoundEndWaiting);
			}
		}

		public void PresentationFinished()
		{
			m_activeLogic.PresentationFinished();
		}

		protected virtual void OnGameEnded()
		{
			// Update keeps seeing BonusOver every frame, so this stops QuitGame from running more
			// than once.
			if(m_bIsQuitting) return;

			m_bIsQuitting = true;
			m_sceneController.QuitGame();
		}

		public BonusRoundLogic.BonusRoundState GetState()
		{
			if(m_activeLogic == null)
			{
				Debug.LogError("No active logic available");
				return BonusRoundLogic.BonusRoundState.Idle;
			}

			return m_activeLogic.GetState();
		}

		public float GetRewardMultiplier(BonusRoundData.WinResult result)
		{
			return m_activeLogic.GetRewardMultiplier(result);
		}

		public float GetItemSpecificMultiplier(string sItemRef)
		{
			return m_activeLogic.GetItemSpecificMultiplier(sItemRef);
		}

		public int GetNumRounds()
		{
			// The round count is the length of the per-round odds list.
			return m_config.TotalRounds;
		}

		public override void Update (float deltaTime)
		{
			m_activeLogic.Update(deltaTime);

			BonusRoundLogic.BonusRoundState state = m_activeLogic.GetState();
			
			if(state == BonusRoundLogic.BonusRoundState.BonusOver)
			{
				OnGameEnded();
			}
		}
	}
}
