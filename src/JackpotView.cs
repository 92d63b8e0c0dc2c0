/*
 * Displays one jackpot: its name, the required card count, a background tint chosen by that count,
 * and a payout amount refreshed at most once per the jackpot's update interval.
 * RefreshJackpotLogic greys the card-count background and the currency icon through a shader float
 * when the jackpot isn't available. Flash runs a repeating pulse of the background between two
 * reds for as long as m_flashOn stays set.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Velrilix.Core;

public class JackpotView : MonoBehaviour
{
	public Text m_jackpotAmount;
	public Text m_jackpotType;
	public Image m_currencyIcon;
	public Color[] m_JackpotColors;
	public Image m_BG;
	public bool m_flashOn = false;
	public bool m_makeFirstSibling = false;

	public Image m_requiredCardsBackground;
	public Text m_requiredCards;

	private Jackpot m_jackpot;
	private float lastSetTextTime = 0f;

	/// <summary>
	/// Base and highlight colors for the flash pulse.
	/// </summary>
	Color originalRedColor = new Color(0.2509804f, 0.07450981f, 0.07058824f);
	Color lighterRedColor = new Color(0.627451f, 0.07450981f, 0.07058824f);
	
	public void Initialize(Jackpot data)
	{
		m_jackpot = data;

		if (m_jackpotType != null)
		{
			m_jackpotType.text = m_jackpot.Name;
		}

		if (m_BG != null)
		{
			// Tint by cards required: up to 4 uses the first color, 5 to 8 the second, more the
			// third, so m_JackpotColors needs three entries whenever m_BG is set. Example: 6 cards
			// uses index 1.
			if (m_jackpot.CardsRequired <= 4) m_BG.color = m_JackpotColors[0];
			else if (m_jackpot.CardsRequired <= 8) m_BG.color = m_JackpotColors[1];
			else m_BG.color = m_JackpotColors[2];
		}

		if(m_requiredCards != null)
		{
			m_requiredCards.text = data.CardsRequired.ToString();
		}

		if(m_requiredCardsBackground != null)
		{
			// Each view gets its own material copy, so the desaturation set later changes only
			// this view and not every Image sharing the original material.
			m_requiredCardsBackground.material = new Material(m_requiredCardsBackground.material);
		}

		if(m_currencyIcon != null)
		{
			m_currencyIcon.material = new Material(m_currencyIcon.material);
		}

		if (m_makeFirstSibling)
		{
			GetComponent<RectTransform>().SetAsFirstSibling();
		}
	}

	public void RefreshJackpotLogic(bool atMaxBet, int cardsPlaying)
	{
		if(m_jackpot != null)
		{
			// Unavailable jackpots get _DesatAmount 1 and available ones 0, written into the
			// per-view materials copied in Initialize.
			bool shouldDesaturate = !m_jackpot.IsAvailable(atMaxBet, cardsPlaying);
			float desatAmount = 0;
			if(shouldDesaturate)
			{
				desatAmount = 1f;
			}

			if(m_requiredCardsBackground != null)
			{
				m_requiredCardsBackground.material.SetFloat("_DesatAmount", desatAmount);
			}

			if(m_currencyIcon != null)
			{
				m_currencyIcon.material.SetFloat("_DesatAmount", desatAmount);
			}
		}
	}



	public void UpdatePayoutText()
	{
		// A view with no jackpot data hides itself on its first update.
		if (m_jackpot == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		// Throttles the text: with updateInterval 2 and the last update at 10 s, the amount
		// changes again only after real time passes 12 s.
		if (lastSetTextTime < Time.realtimeSinceStartup - m_jackpot.updateInterval)
		{
			lastSetTextTime = Time.realtimeSinceStartup; // reset cached data
			if (m_jackpotAmount != null)
			{
				m_jackpotAmount.text = m_jackpot.GetFormattedJackpotValue();
			}
		}
	}

	/// <summary>
	/// One cycle brightens over 0.2 s, holds for 0.4 s, fades back over 0.45 s and waits 0.45 s
	/// before calling Flash again. Clearing m_flashOn ends the loop at the next Flash call.
	/// </summary>
	public void Flash()
	{
		if (m_flashOn)
		{
			VelrilixAnim.Get().ChangeColor(m_BG, lighterRedColor, 0.2f, WaitForAMoment);
		}
	}

	void WaitForAMoment()
	{
		VelrilixTimer.SetTimeout(0.4f, FadeOut);
	}

	void FadeOut()
	{
		VelrilixAnim.Get().ChangeColor(m_BG, originalRedColor, 0.45f, DoItAgain);
	}

	void DoItAgain()
	{
		VelrilixTimer.SetTimeout(0.45f, Flash);
	}
}
