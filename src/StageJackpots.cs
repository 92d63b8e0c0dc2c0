/*
 * Builds and runs the jackpot timer row for a stage. Initialize creates one timer view per stage
 * jackpot, except for resumed games, and shows the row only when there are timers and the network
 * is up. Update polls network status, toggling the offline icon and the row when it changes, and
 * has each timer refresh its payout text. A jackpot card with a bingo count of 4 triggers a flash
 * that steps through the timers in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using BingoPopGame;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual.Bingo;

public class StageJackpots : MonoBehaviour {
	
	[Tooltip("If (true) expects stageRef to be a GameData", order = 1)]
	public bool m_queryServerOnUpdate = false;
	public GameObject m_stageJackpotsParent;
    public Transform m_jackpotTimersParent;
    public GameObject jackpotTimerViewPrefab;
	
	
	[HideInInspector]
	public BPGameLogicConfig m_gameConfig;
	public GameObject  m_jackpotOfflineIcon;
    private List<JackpotTimer> m_jackpotTimerViews = new List<JackpotTimer>();
	private bool m_wasEnabled = false;
    /// <summary>
    /// Starts true, so the first poll that finds no network counts as a change and shows the
    /// offline icon.
    /// </summary>
    private bool m_lastIsNetworkAvailable = true;

	/// <summary>
	/// Index of the timer currently flashing; -1 before any flash. It is reset on each Initialize.
	/// </summary>
	int flashIndex = -1;
	
    public void Initialize(string stageRef, BPGameLogicConfig gameConfig) {
        // Applies the last known status first, then polls, which changes visibility only if the
        // status differs.
        SetOfflineIconVisibility(!m_lastIsNetworkAvailable);
        UpdateOnlineStatus();
		flashIndex = -1;
		m_gameConfig = gameConfig;
		Stage stage = BingoPop.Get().stages.GetStage(stageRef);
		if (stage != null) {
			// A resumed game creates no timers, which leaves the row hidden.
			if (gameConfig == null || ! gameConfig.isResumedGame) {
				List<Jackpot> jackpotList = stage.GetAllJackpots();
				foreach (Jackpot jackpot in jackpotList) {
					GameObject jackpotTimerObj = Object.Instantiate(jackpotTimerViewPrefab);
                    jackpotTimerObj.transform.SetParent(m_jackpotTimersParent, false);
					JackpotTimer jackpotTimer = jackpotTimerObj.GetComponent<JackpotTimer>();
					jackpotTimer.Initialize(jackpot, m_gameConfig);
					m_jackpotTimerViews.Add(jackpotTimer);
				}
			}
		}
        // The row is active only when there are timers and the network is up; no jackpots, or
        // being offline, keeps it off.
        SetStageJackpotsParentActive(m_jackpotTimerViews.Count > 0);
        RefreshJackpotLogic();

	}

    public void SetOfflineIconVisibility(bool visible) {
        if (m_jackpotOfflineIcon == null) {
            return;
        }
        m_jackpotOfflineIcon.SetActive(visible);
    }

    void SetStageJackpotsParentActive(bool active) {
        // Being offline always overrides the request to show the row.
        if (m_lastIsNetworkAvailable == false) {
            active = false;
        }
        m_stageJackpotsParent.SetActive(active);
    }
	
	public void RefreshJackpotLogic() {
		foreach (JackpotTimer jackpotView in m_jackpotTimerViews) {
			jackpotView.RefreshJackpotLogic();
		}
	}
	
    void UpdateOnlineStatus() {
        bool isNetworkAvailable = false;
        // Treated as offline when there is no game instance.
        if (BingoPop.Get() != null) {
            isNetworkAvailable = BingoPop.Get().m_networkStatus.IsNetworkAvailable();
        }
        if (isNetworkAvailable != m_lastIsNetworkAvailable) {
            m_lastIsNetworkAvailable = isNetworkAvailable;
            SetOfflineIconVisibility(!isNetworkAvailable);
            SetStageJackpotsParentActive(m_jackpotTimerViews.Count > 0);
        }
    }
	
	public void TryFlashJackpot(BPCardData cardData) {
        // Fires only while the row is shown, and only for a jackpot card whose bingo count is
        // exactly 4.
        if (m_stageJackpotsParent.activeSelf && cardData.m_isJackpotCard && cardData.GetBingoCount() == 4)
        {
			// Waits until the card's jackpot bingo has been shown, then 0.75 s more, before
			// flashing.
			Velrilix.Core.VelrilixSubroutineController.StartCoroutine(waitForJackpotAnimation(cardData, FlashJackpot, 0.75f));
		}
	}
	
	/// <summary>
	/// Each call moves the flash to the next timer and stops the previous one. A call past the last
	/// timer does nothing.
	/// </summary>
	public void FlashJackpot() {
		if (flashIndex + 1 >= m_jackpotTimerViews.Count) {
			return;
		}
		flashIndex ++;		
		m_jackpotTimerViews[flashIndex].m_starburst.SetActive(true);
        m_jackpotTimerViews[flashIndex].flashOn = true;
        m_jackpotTimerViews[flashIndex].Flash();
        if(flashIndex > 0)
        {
            // The previous timer's loop stops at its next Flash call, but its starburst stays
            // active.
            m_jackpotTimerViews[flashIndex - 1].flashOn = false;
        }
	}
	
	public void Update() {
        UpdateOnlineStatus();
		foreach (JackpotTimer jackpotView in m_jackpotTimerViews) {
			jackpotView.UpdatePayoutText();
		}
	}

	IEnumerator waitForJackpotAnimation(BPCardData cardData, System.Action action, float extraDelay = 0){
		// Checks once per frame until the card marks its jackpot bingo as shown.
		while (! cardData.m_jackpotBingoShown) {
			yield return null;
		}

		Velrilix.Core.VelrilixTimer.SetTimeout(extraDelay, action);
	}
}
