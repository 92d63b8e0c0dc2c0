/*
 * Builds one jackpot view per jackpot card from the game config under a layout parent, or hides
 * itself when there are none. It refreshes each view's payout text every frame and runs a flash
 * sequence that starts once a card's jackpot bingo has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;

public class JackpotGameViewController : MonoBehaviour
{
	public GameObject m_stageJackpotsParent;
	public RectTransform m_jackpotViewsParent;
	public GameObject jackpotGameViewPrefab;

	private List<JackpotView> m_jackpotGameViews = new List<JackpotView>();
	private int flashIndex = 0;

	public void Initialize(BingoPopGame.BPGameLogicConfig gameConfig)
	{
		// No jackpot cards means the whole object is disabled and no views are built.
		if (gameConfig.GetCardIndexesOfJackpotCards().Count == 0)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			List<Jackpot> stageJackpots = gameConfig.StageData.GetAllJackpots();
			// The number of views comes from the jackpot cards, but their data comes from the
			// stage's jackpot list in order, so the stage list needs at least as many entries as
			// there are jackpot cards.
			for (int i = 0, count = gameConfig.GetCardIndexesOfJackpotCards().Count; i < count; i++)
			{
				if (i >= count)
				{
					break;
				}

				GameObject spawnedJackpotGameObj = Instantiate(jackpotGameViewPrefab);
				// Passing false keeps the prefab's local layout under the new parent.
				spawnedJackpotGameObj.transform.SetParent(m_jackpotViewsParent, false);
				JackpotView jackpotGameViewComponent = spawnedJackpotGameObj.GetComponent<JackpotView>();
				jackpotGameViewComponent.Initialize(stageJackpots[i]);
				m_jackpotGameViews.Add(jackpotGameViewComponent);

			}
		}
	}

	public void Update()
	{
		foreach (var jackpotView in m_jackpotGameViews)
		{
			jackpotView.UpdatePayoutText();
		}
	}

	public void StartJackpotFlash(BingoPopGame.BPCardData jackpotCard)
	{
		// Each flash step starts 0.75 seconds after the card's m_jackpotBingoShown becomes true.
		VelrilixSubroutineController.StartCoroutine(waitForJackpotAnimation(jackpotCard, FlashJackpot, 0.75f));
	}

	IEnumerator waitForJackpotAnimation(BingoPopGame.BPCardData jackpotCard, System.Action action, float extraDelay = 0f)
	{
		// Polls once per frame until the flag is set.
		while (!jackpotCard.m_jackpotBingoShown) { yield return null; }
		VelrilixTimer.SetTimeout(extraDelay, action);
	}

	/// <summary>
	/// Each call lights the next view and clears the previous view's flag, which ends that view's
	/// flash loop at its next cycle. flashIndex grows by one per call and is not reset here, so
	/// calls can't exceed the number of views.
	/// </summary>
	void FlashJackpot()
	{
		m_jackpotGameViews[flashIndex].m_flashOn = true;
		m_jackpotGameViews[flashIndex].Flash();
		if (flashIndex > 0)
		{
			m_jackpotGameViews[flashIndex - 1].m_flashOn = false;
		}
		flashIndex++;
	}
}
