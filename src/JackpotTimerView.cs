/*
 * Shows one jackpot's amount, last winner and type, with three variants. The card-select and
 * in-game views grey out or lock the jackpot when it is unavailable at the current bet and card
 * count. The stage view tints its background by how many cards the jackpot needs. Initialize must
 * run first, since it stores the jackpot and game config that later calls read. Flash starts a
 * brighten-and-fade loop on the background that repeats for as long as flashOn stays set.
 */
using UnityEngine;
using UnityEngine.UI;

using Bingo.ReferenceData;

public class JackpotTimer : MonoBehaviour {

	public Text m_jackpotAmount;
	public Text m_jackpotWinner;
    public Text m_jackpotType;
	public Image m_currencyIcon;
	public GameObject m_background;
    public GameObject m_starburst;

	
    public bool flashOn;
	public Jackpot m_jackpot;
	
	protected BingoPopGame.BPGameLogicConfig m_gameConfig;

	/// <summary>
	/// Real time of the last text refresh, used to throttle updates to the jackpot's interval.
	/// </summary>
	float lastSetTextTime;

	private Color originalRedColor = new Color(0.2509804f, 0.07450981f, 0.07058824f);
	private Color lighterRedColor = new Color(0.627451f, 0.07450981f, 0.07058824f);
	
	/// <summary>
	/// Cached in Initialize for the flash animation; it stays null when there is no background.
	/// </summary>
	Image backgroundImage;
	 
	public virtual void Initialize(Jackpot data, BingoPopGame.BPGameLogicConfig gameConfig) {

		m_jackpot = data;
		m_gameConfig = gameConfig;
        if (m_jackpotType != default(Text))
        {
            m_jackpotType.text = m_jackpot.Name;
        }

        if (m_background != null)
        {
            backgroundImage = m_background.GetComponent<Image>();
        }

	}
	
	public virtual void RefreshJackpotLogic() {
		
	}
	
	public void UpdatePayoutText() {
		if (m_jackpot == null) {
			gameObject.SetActive(false);
			return;
		}
		
		// Refreshes at most once per updateInterval seconds. For example, with an interval of 2
		// and the last refresh at 10 s, the next one happens after 12 s. A fresh view refreshes on
		// its first call once the game has run longer than the interval.
		if(lastSetTextTime < Time.realtimeSinceStartup - m_jackpot.updateInterval){
			lastSetTextTime = Time.realtimeSinceStartup;
            m_jackpotAmount.text = m_jackpot.GetFormattedJackpotValue();

            if (m_jackpotWinner != null)
            {
                m_jackpotWinner.text = m_jackpot.lastWinName;
            }
		}
	}
	
	/// <summary>
	/// One cycle is 0.2 s to the lighter red, a 0.4 s hold, 0.45 s back to the original colour, and
	/// a 0.45 s pause before Flash runs again. Clearing flashOn ends the loop at the next Flash.
	/// </summary>
	public void Flash()
    {
        if (flashOn)
        {
            Velrilix.Library.Animation.VelrilixAnim.Get().ChangeColor(backgroundImage, lighterRedColor, .2f, WaitForAMoment, 0f, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
        }
	}

    void WaitForAMoment()
    {
        Velrilix.Core.VelrilixTimer.SetTimeout(.4f, FadeOut);
    }

    void FadeOut()
    {
        Velrilix.Library.Animation.VelrilixAnim.Get().ChangeColor(backgroundImage, originalRedColor, .45f, DoItAgain, 0f, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
    }

    void DoItAgain()
    {
        Velrilix.Core.VelrilixTimer.SetTimeout(.45f, Flash);
    }
}

public class JackpotTimerCardSelect : JackpotTimer {

    public Image m_requiredCardsBackground;
    public Text m_requiredCards;

    public override void Initialize(Jackpot jackpot, BingoPopGame.BPGameLogicConfig gameConfig) {

        base.Initialize(jackpot, gameConfig);
        
        if (m_requiredCards != null) {
            m_requiredCards.text = jackpot.CardsRequired.ToString();
        }
        if (m_requiredCardsBackground != null) {
            // Each view gets its own material copies, so changing desaturation here leaves the
            // shared material untouched.
            m_requiredCardsBackground.material = new Material(m_requiredCardsBackground.material);
        }
        if (m_currencyIcon != null) {
            m_currencyIcon.material = new Material(m_currencyIcon.material);
        }
    }

    public override void RefreshJackpotLogic() {
        base.RefreshJackpotLogic();
        SetIsLocked();
    }

    void SetIsLocked() {
        if (m_jackpot != null) {
            // A bet at or above the stage's maximum per card counts as over-max for availability.
            bool overMaxBetPerCard = m_gameConfig.m_currentBetPerCard >= m_gameConfig.StageData.MaxBetPerCard();
            bool isLocked = ! m_jackpot.IsAvailable(overMaxBetPerCard, m_gameConfig.m_totalCards);
            // Desaturation is all or nothing: 1 when locked, 0 otherwise.
            float desatAmount = 0;
            if (isLocked) {
                desatAmount = 1;
            }
            m_requiredCardsBackground.material.SetFloat("_DesatAmount", desatAmount);
            m_currencyIcon.material.SetFloat("_DesatAmount", desatAmount);
        }
    }

    /// <summary>
    /// Reruns the lock check when the view is shown again. The m_jackpot null check covers an
    /// enable that happens before Initialize.
    /// </summary>
    void OnEnable() {
        SetIsLocked();
    }
}

public class JackpotTimerGame : JackpotTimer {
    public GameObject m_jackpotLock;
	
    public override void RefreshJackpotLogic() {
        base.RefreshJackpotLogic();
        SetIsLocked();
    }

    void SetIsLocked() {
        if (m_jackpot != null) {
            bool overMaxBetPerCard = m_gameConfig.m_currentBetPerCard >= m_gameConfig.StageData.MaxBetPerCard();
            bool isLocked = ! m_jackpot.IsAvailable(overMaxBetPerCard, m_gameConfig.m_totalCards);
            if (m_jackpotLock != null) {
                // The lock state is passed to the Animator through its IsLocked parameter.
                m_jackpotLock.GetComponent<Animator>().SetBool("IsLocked", isLocked);
            }
        }
    }

    void OnEnable() {
        SetIsLocked();
    }

}

public class JackpotTimerStageView : JackpotTimer {

    public Image m_BG;
    public Color[] m_JackpotColors;

    public override void Initialize(Jackpot jackpot, BingoPopGame.BPGameLogicConfig gameConfig)
    {
        base.Initialize(jackpot, gameConfig);

        // The tint is applied only when a type label exists. Up to 4 cards uses the first colour,
        // 5 to 8 the second, and more the third; for example, 6 cards gives the second.
        if(m_jackpotType != default(Text))
        {
            if(m_jackpot.CardsRequired <= 4)
            {
                m_BG.color = m_JackpotColors[0];
            }
            else if(m_jackpot.CardsRequired <= 8)
            {
                m_BG.color = m_JackpotColors[1];
            }
            else
            {
                m_BG.color = m_JackpotColors[2];
            }
        }

        // Each new stage timer moves to the front, so siblings end up in reverse order of their
        // Initialize calls.
        GetComponent<RectTransform>().SetAsFirstSibling();
    }

}
