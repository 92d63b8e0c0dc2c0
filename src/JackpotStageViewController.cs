/*
 * Shows a stage's jackpot views. Initialize stores the stage, sets the parent's visibility from
 * the jackpot count and the online state, and spawns one JackpotView per stage jackpot. Each frame
 * it reads the network status, recomputes visibility only when that status changes, and refreshes
 * the payout text. Callers push the bet level and card count so unavailable jackpots are greyed,
 * and a help image window can be opened one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class JackpotStageViewController : MonoBehaviour
{
	public GameObject m_stageJackpotsParent;
	public RectTransform m_jackpotViewsParent;
	public GameObject jackpotStageViewPrefab;

	private List<JackpotView> m_jackpotStageViews = new List<JackpotView>();
	private bool m_displayingPopup = false;
	private Stage m_stage;

	private bool m_lastIsNetworkAvailable = true;

	public void Initialize(Stage stageRef)
	{
		m_stage = stageRef;
		// m_lastIsNetworkAvailable starts true, so this call recomputes visibility only if the
		// network is down; the next line recomputes it either way.
		UpdateOnlineStatus();
		CheckAndUpdateVisibility();
		
		List<Jackpot> stageJackpots = m_stage.GetAllJackpots();
		for (int i = 0, count = stageJackpots.Count; i < count; i++)
		{
			GameObject spawnedJackpotStageObj = GameObject.Instantiate(jackpotStageViewPrefab);
			spawnedJackpotStageObj.transform.SetParent(m_jackpotViewsParent, false);
			JackpotView jackpotStageViewComponent = spawnedJackpotStageObj.GetComponent<JackpotView>();
			jackpotStageViewComponent.Initialize(stageJackpots[i]);
			m_jackpotStageViews.Add(jackpotStageViewComponent);
		}
	}

    private void CheckAndUpdateVisibility()
    {
	    bool hasValidJackpots = m_stage.GetAllJackpots().Count > 0;
	    // The parent is shown only when the stage has jackpots and the game is online with a valid
	    // time; a missing BingoPop instance counts as offline.
	    bool shouldBeOnline = BingoPop.Get() != null && BingoPop.Get().IsOnlineAndTimeValid();

	    m_stageJackpotsParent.SetActive(hasValidJackpots && shouldBeOnline);
    }

	/// <summary>
	/// Each view desaturates the jackpots that are not available for this bet level and card count.
	/// </summary>
	public void UpdateJackpotInformation(bool atMaxBet, int cardsPlaying)
	{
		foreach (var jackpotView in m_jackpotStageViews)
		{
			jackpotView.RefreshJackpotLogic(atMaxBet, cardsPlaying);
		}
	}

    private void UpdateOnlineStatus()
    {
	    bool networkAvailable = false;
	    if (BingoPop.Get() != null)
	    {
		    networkAvailable = BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();
	    }

	    // Visibility is recomputed only when the network flag changes, not every frame.
	    if (networkAvailable != m_lastIsNetworkAvailable)
	    {
		    m_lastIsNetworkAvailable = networkAvailable;
		    CheckAndUpdateVisibility();
	    }
    }

	public void Update()
	{
		UpdateOnlineStatus();
		foreach (var jackpotView in m_jackpotStageViews)
		{
			jackpotView.UpdatePayoutText();
		}
	}


	public void ShowJackpotHelp()
	{
		// Only one help window at a time; the window's on-hidden callback clears the flag.
		if (m_displayingPopup)
		{
			return;
		}
		m_displayingPopup = true;

		//hardcode everything so it doesn't need to instantiate any scenecontrollers
		ImageWindowView window = (ImageWindowView)WindowController.InstantiateWindowController(ImageWindowView.imageWindowViewPrefab, -1, WindowView.WindowTheme.Unset);
		window.Setup("Sprites/CardSelect/jackpotHelp");
		window.SetOnHidden(() => { m_displayingPopup = false; });
		window.Show();
	}

}
