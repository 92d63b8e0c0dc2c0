using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	/// <summary>
	/// Base state machine for a bonus round: Idle, Waiting, RoundStarting, RoundInProgress,
	/// RoundEnd, then RoundEndWaiting for another round or BonusEndWaiting and BonusOver at the
	/// end. Subclasses store an outcome in PlayRound before calling the base.
	/// </summary>
	public class BonusRoundLogic 
	{
		public enum BonusRoundState
		{
			Idle,
			Waiting,
			RoundStarting,
			RoundInProgress,
			RoundEnd,
			RoundEndWaiting,
			BonusEndWaiting,
			BonusOver
		};

		protected BonusRoundLogicConfig		m_config;		// all the specific data for how this bonus round works
		protected BonusRoundData			m_data;		// our internal representation of the data for a single playthrough

		BonusRoundState	m_currentState = BonusRoundState.Idle;

		bool m_bLastRoundWin = false;
		bool m_fLastMultiplier = false;

		private BonusRoundCallbackData m_callbacks;

		public BonusRoundLogic()
		{
		}

		public virtual void Configure(BonusRoundLogicConfig logicConfig, BonusRoundSummaryData gameSummaryData)
		{
			m_config = logicConfig;

			if(logicConfig == null)
			{
				Debug.LogError("Invalid logic config");
				return;
			}

			// Goes through the factory so subclasses can supply their own data type.
			m_data = CreateBonusData(logicConfig, gameSummaryData);

			BonusRoundCallbackData callbacks = new BonusRoundCallbackData
			{
				m_onGameStarted = null, // we're not using this
				m_onRoundEnded = OnRoundEnded, // tally up the data when the round ends
				m_onRoundStarted = null, // we're not using this
			};

			// The data reports round ends here first, and this class then forwards them to the
			// controller.
			m_data.SetupCallbacks(callbacks);
			
		}
		
		/// <summary>
		/// Returns the value for this particular round, with multiplier incorporated
		/// </summary>
		protected virtual int GetRewardValue(BonusRoundData.WinResult result)
		{
			float fMultiplier = GetRewardMultiplier(result);
			float fItemMultiplier = GetItemSpecificMultiplier(result.m_item);
			float fTotalMultiplier = fMultiplier * fItemMultiplier;
			
			// E.g. value 50 with reward multiplier 1.5 and item multiplier 2 gives 150. Halves
			// round to the even integer, so 2.5 becomes 2.
			int nValue = Mathf.RoundToInt(result.m_value * fTotalMultiplier);

			return nValue;
		}
		
		protected virtual void OnRoundEnded(int nRound, BonusRoundData.WinResult result)
		{
			// Ignores a second end for a round still in RoundEnd, so a reward is not added twice.
			if(m_currentState == BonusRoundState.RoundEnd)
			{
				return;
			}

			// set the game state
			SetGameState(BonusRoundState.RoundEnd);

			// if we've won a reward, process their reward, with multiplier
			if(result != null)
			{
				// Any result with an item is added to the summary, whether or not its win flag is
				// set.
				if(!String.IsNullOrEmpty(result.m_item))
				{
					int nReward = GetRewardValue(result);
					m_data.AddRewardToSummary(result.m_item, nReward);
				}
				else
				{
					Debug.LogError("Invalid reward item");
				}
			}

			// have the view do its thing instead
			if(m_callbacks.m_onRoundEnded != null)
			{
				m_callbacks.m_onRoundEnded(nRound, result);
			}	

			// Stored after the callback, so the next end check sees the outcome of the round just
			// ended.
			m_bLastRoundWin = result == null ? false : result.m_win;
		}

		public virtual float GetItemSpecificMultiplier(string sItemRef)
		{
			// Subclasses override this to scale particular items; 1 leaves the value unchanged.
			return 1.0f;
		}

		public virtual float GetRewardMultiplier(BonusRoundData.WinResult result)
		{			
			return m_config.m_rewardMultiplier;
		}


		public void SetupCallbacks(BonusRoundCallbackData callbacks)
		{
			m_callbacks = callbacks;
		}

		/// <summary>
		/// Factory for actually creating the bonus data
		/// </summary>
		protected virtual BonusRoundData CreateBonusData(BonusRoundLogicConfig logicData, BonusRoundSummaryData gameSummaryData)
		{
			return new BonusRoundData(logicData, gameSummaryData);
		}

		public bool IsReady()
		{
			// Only these two states accept a start signal from the player.
			return m_currentState == BonusRoundState.RoundEndWaiting || m_currentState == BonusRoundState.Waiting;
		}

		protected virtual void PlayRound()
		{
			m_data.PlayRound();
		}

		public int GetCurrentRoundNumber()
		{
			if(m_data == null)
			{
				Debug.LogError("no round data");
				return 0;
			}

			return m_data.CurrentRound;
		}

		public int GetTotalRounds()
		{
			if(m_config == null)
			{
				Debug.LogError("no config data");
				return 0;
			}

			return m_config.TotalRounds;
		}

		public virtual void OnGameStarted()
		{					
		}

		public virtual void OnRoundStarted(int nRound)
		{
			SetGameState(BonusRoundState.RoundInProgress);
		}

		public void SetGameState(BonusRoundState newState)
		{
			if(m_currentState != newState)
			{
				// Assigned before the hooks run, so they see the new state.
				m_currentState = newState;
				
				int nRoundNumber = GetCurrentRoundNumber();

				if(m_currentState == BonusRoundState.RoundStarting)
				{
					// Starting round 0 also counts as the start of the whole game.
					if(nRoundNumber == 0)
					{
						OnGameStarted();
					}

					// OnRoundStarted moves straight on to RoundInProgress, so the round itself
					// plays on the next Update.
					OnRoundStarted(nRoundNumber);
				}
			}
		}

		public BonusRoundState GetState()
		{
			return m_currentState;
		}

		public virtual bool Update(float deltaTime)
		{
			// update internal logic
			if(!ProcessGameLogic())
			{
				return false;
			}

			return true;
		}

		protected virtual bool ProcessGameLogic()
		{
			// Checked before the state dispatch, so a finished final round ends the bonus instead
			// of waiting for another round.
			if(CheckBonusEndConditions())
			{
				// bonus game is over, fire off completion logic
				OnBonusFinished();
				return false;
			}

			if(m_currentState == BonusRoundState.RoundEnd) // looks like we're done playing this round
			{
				SetGameState(BonusRoundState.RoundEndWaiting); // wait for the player to move us on
			}
			else if(m_currentState == BonusRoundState.RoundInProgress)
			{
				// game is waiting, play a round!
				PlayRound();
			}

			return true;
		}

		protected bool CheckBonusEndConditions()
		{
			int nCurrentRoundNumber = GetCurrentRoundNumber();
			int nTotalRounds = GetTotalRounds();

			// we're finished playing if we've played the last round or
			// if we didn't get a reward, but we've already played at least one round
			bool bPlayedAllRounds = nCurrentRoundNumber >= nTotalRounds || !m_bLastRoundWin && nCurrentRoundNumber > 0;
			bool bIsRoundFinished = m_currentState == BonusRoundState.RoundEnd;

			return bIsRoundFinished && bPlayedAllRounds;
		}

		/// <summary>
		/// Call when the view has finished displaying the end-of-game summary
		/// </summary>
		public void PresentationFinished()
		{
			// Repeat calls after the end are ignored quietly. Calls before the bonus has ended log
			// an error and change nothing.
			if(m_currentState == BonusRoundState.BonusOver)
			{
				return; // already finished
			}

			if(m_currentState != BonusRoundState.BonusEndWaiting)
			{
				Debug.LogError("Can't finish unplayed bonus");
				return;
			}

			SetGameState(BonusRoundState.BonusOver);
		}

		protected void OnBonusFinished()
		{
			// Returns early once the bonus is already waiting for its presentation.
			if(m_currentState == BonusRoundState.BonusEndWaiting)
			{
				// bonus is already ended, presentation was already notified
				return;
			}

			SetGameState(BonusRoundState.BonusEndWaiting);
		}
	}	
}
