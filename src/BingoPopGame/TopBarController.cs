/*
 * Drives the in-game top bar. It counts down the remaining calls, switches between the powerup
 * display, the calls-left panel and the time's-up panel, plays the treasure chest animation and
 * opens the in-game menu. Configure must run first, because it stores the game config that
 * SetupTurnsLeftPanel reads and it hooks the powerup view up to PowerupsDepleted. The calls-left
 * panel starts hidden and appears only when powerups run out or extra calls are granted. From then
 * on, OnBallCalled feeds each call index into UpdateTurnsLeft until CallsDepleted swaps in the
 * game-ends panel.
 */
using System.Collections;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame {

	public class TopBarController : MonoBehaviour {
		public CallRunwayView m_callRunwayView = null;
		public PowerupView m_powerupView = null;
		public TransitionView m_transitionView = null;
		public CallsLeftPanel m_CallsLeftPanel;
		public Text m_callsLeftText = null;
		public Text m_callsLeftTitleText = null;
		public BPUIButton m_menuButton = null;

		public Text m_TimeLeftText = null;
		public GameObject m_GameEndsPanel = null;
		public GameObject m_TreasureChest = null;
		public Animator m_TreasureChestAnim = null;
		
		/// <summary>
		/// SetupTurnsLeftPanel overwrites this, so the inspector value lasts only until Configure
		/// runs. ReintroduceCallsPanel can raise it further.
		/// </summary>
		public int m_totalTurns = 33;

		private BPGameLogicConfig m_gameConfig;
		private GameViewController m_gameViewController;
		/// <summary>
		/// Seconds the chest stays open after its warm-up. It is shared with the chest coroutine,
		/// and zero or below means no coroutine is running.
		/// </summary>
		private float TreasureChestCounter;

		//For early exit promo we need to add extra space for three more calls
		private bool m_ThreeMoreCalls = false;

		private InGameMenuView menuView;
		
		/// <summary>
		/// Call this before any ball is called. The runway gets one slot per ball plus one per
		/// possible extra call, e.g. 30 balls and 3 extra calls give 33 slots.
		/// </summary>
		public void Configure(GameViewController gameViewController, BPGameLogicConfig gameConfig) {
			m_gameConfig = gameConfig;
			m_gameViewController = gameViewController;
			SetupTurnsLeftPanel();
			m_powerupView.Configure(gameConfig.m_callsPerPowerup, PowerupsDepleted);
			m_CallsLeftPanel.Configure();
			m_callRunwayView.Configure(gameViewController, gameConfig.m_totalBalls + gameConfig.m_availableExtraCalls);

			// Hide the "time's up" message by default
			m_GameEndsPanel.gameObject.SetActive(false);

			// Setup the turns and powerup displays to show the starting state
			UpdateTurnsLeft(0);

			m_menuButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
		}

		public void SetupTurnsLeftPanel()
		{
			// This is one less than the ball count, e.g. 30 balls give 29. UpdateTurnsLeft(0) then
			// shows 29, and call index 29 ends the calls.
			m_totalTurns = m_gameConfig.m_totalBalls - 1;

			m_callsLeftTitleText.text = "Calls Left";

			m_CallsLeftPanel.StopGlow();

			// The panel stays hidden while the powerup view is up. PowerupsDepleted or
			// ReintroduceCallsPanel turns it on.
			m_CallsLeftPanel.gameObject.SetActive(false);
		}

		public void RewardParticlesTriggered ()
		{
			// The chest sequence starts only when none is running. A later trigger while the chest
			// is open tops the time back up to one second instead of starting a second coroutine.
			if (TreasureChestCounter <= 0)
			{
				VelrilixSubroutineController.StartCoroutine (TreasureChestDuration());
			}
			else if (TreasureChestCounter < 1.0f)
			{
				TreasureChestCounter = 1.0f;
			}
		}

		// make it so that the chest won't be open until some time after the balls drop and then close
		// after another small amount
		IEnumerator TreasureChestDuration()
		{
			// The chest waits one second of frame time before opening. Setting the counter to 1
			// here means triggers during the warm-up neither restart nor extend the sequence.
			float warmupcounter = 1.0f;
			TreasureChestCounter = 1.0f;

			while (warmupcounter > 0.0f)
			{
				warmupcounter -= Time.deltaTime;
				yield return null;
			}

			if (m_TreasureChestAnim != null)
			{
				m_TreasureChestAnim.SetBool ("IsRecieving", true);
			}		

			// RewardParticlesTriggered may reset the counter during this loop, which keeps the
			// chest open longer.
			while (TreasureChestCounter > 0.0f)
			{
				TreasureChestCounter -= Time.deltaTime;
				yield return null;
			}

			if (m_TreasureChestAnim != null)
			{
				m_TreasureChestAnim.SetBool ("IsRecieving", false);
			}		
		}

		public void OnRoundEnded(float timeLeft)
		{
			// The time is rounded to whole seconds and clamped at zero, e.g. 12.6 shows "13s" and
			// -0.4 shows "0s".
			int roundVal = Mathf.RoundToInt(timeLeft);

			if (roundVal < 0)
			{
				roundVal = 0;
			}

			m_TimeLeftText.text = roundVal.ToString() + "s";
			CallsDepleted();
		}

		public void OnRoundEndedPressed()
		{
			// End the round/game?
			m_gameViewController.QuitGame();
		}

		public void OnBallCalled(BallData ballData)
		{
			if (m_callRunwayView != null)
			{
				m_callRunwayView.OnBallCalled(ballData);
			}

			// The call index is compared against m_totalTurns, so the display drops by one for
			// each call.
			UpdateTurnsLeft(ballData.m_callIndex);
		}

		public void OnWinnersChanged(WinnerData latestWinner)
		{
		}

		/// <summary>
		/// With 29 total turns, turn 24 shows 5 and starts the glow, which fires only at exactly 5
		/// remaining. Turn 29 or later hides the counter and shows the game-ends panel.
		/// </summary>
		public void UpdateTurnsLeft(int currentTurn)
		{
			//If we have reached the end of the number of calls then display the game ended panel
			if (currentTurn >= m_totalTurns)
			{
				CallsDepleted();
			}
			else
			{
				m_callsLeftText.text = (m_totalTurns - currentTurn).ToString();

				//Set the animation state share the state of the panel
				if ((m_totalTurns - currentTurn) == 5)
				{
					m_CallsLeftPanel.TriggerGlowEffect();
				}
			}
		}

		public void OnPowerupChanged(PowerupData powerupData)
		{
			if (m_powerupView != null)
			{
				m_powerupView.OnPowerupChanged(powerupData);
			}
		}

		public void OnTreasureChestClicked()
		{
			m_gameViewController.OnTreasureChestClicked();
		}

		public void TransitionIn()
		{
			m_transitionView.TransitionIn(true, null);
		}

		public void TransitionOut()
		{
			m_transitionView.TransitionOut(null);
		}

		public void ReintroduceCallsPanel(int count)
		{
			m_GameEndsPanel.gameObject.SetActive(false);
			m_CallsLeftPanel.gameObject.SetActive(true);

			// This holds the old total, not the remaining count. Passing it to UpdateTurnsLeft
			// makes the display show exactly the added calls, e.g. 29 plus 3 becomes 32, and
			// UpdateTurnsLeft(29) shows 3.
			var oldCallsRemaining = m_totalTurns;
			m_totalTurns += count;
			m_ThreeMoreCalls = true;

			UpdateTurnsLeft(oldCallsRemaining);
		}

		/// <summary>
		/// Callback given to the powerup view in Configure. It swaps the powerup display for the
		/// calls counter.
		/// </summary>
		private void PowerupsDepleted()
		{
			m_powerupView.gameObject.SetActive(false);
			m_CallsLeftPanel.gameObject.SetActive(true);

		}

		#region ~ Time's Up Stuff
		/// <summary>
		/// Hides the calls counter and shows the time's-up panel. ReintroduceCallsPanel reverses
		/// this.
		/// </summary>
		private void CallsDepleted()
		{
			m_CallsLeftPanel.StopGlow();
			m_CallsLeftPanel.gameObject.SetActive(false);
			m_GameEndsPanel.gameObject.SetActive(true);
		}
		#endregion

		#region ~ Menu Stuff
		public void OnClickMenuButton()
		{
			// Each click creates a new menu window. The button is disabled below, so no second
			// menu can be opened until this one starts hiding.
			menuView = (InGameMenuView)WindowController.InstantiateWindowController(InGameMenuView.WindowPrefab);
			menuView.Setup(m_gameViewController);
			menuView.OnHideStarted_Event.AddListener(ReactivateMenuButton);
			menuView.Show();

			m_menuButton.interactable = false;
			m_menuButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
		}

		private void ReactivateMenuButton()
		{
			this.m_menuButton.interactable = true;
			m_menuButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
			// Unsubscribes from this menu's hide event, so the listener is not left attached once
			// the menu is dismissed.
			this.menuView.OnHideStarted_Event.RemoveListener(new UnityEngine.Events.UnityAction(this.ReactivateMenuButton));
		}
		#endregion
	}
}
