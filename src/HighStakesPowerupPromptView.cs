/*
 * Runs a powerup prompt window that sends an analytics log on open, skip and back. Skip hides the
 * window and then calls the callback stored by Setup, while back only hides it.
 */
using UnityEngine;
using System;

public class HighStakesPowerupPromptView : WindowController 
{
	public const string WINDOW_PREFAB = "Prefabs/LobbyView/HighStakes/HighStakesPowerupPromptView";

	private System.Action m_onPowerupCardsConfirmed;

	public void Setup(System.Action onPowerupCardsConfirmed)
	{
		base.Setup();
		// The callback may be null; skip then just hides the window.
		m_onPowerupCardsConfirmed = onPowerupCardsConfirmed;
	}
	
	public override void Show()
	{
		base.Show();
        if (BingoPop.Get().analytics != null)
            BingoPop.Get().analytics.SendLegacyLog("power_up_cards", "powerup_popup_open");
    }

	public void OnClickSkipButton()
	{
        if (BingoPop.Get().analytics != null)
            BingoPop.Get().analytics.SendLegacyLog("power_up_cards", "powerup_popup_skip");
        Hide(0);

        if (null != m_onPowerupCardsConfirmed)
		{
			m_onPowerupCardsConfirmed();
		}
	}

	public void OnClickBackButton()
	{
        if (BingoPop.Get().analytics != null)
            BingoPop.Get().analytics.SendLegacyLog("power_up_cards", "powerup_popup_goback");
        Hide(0);
    }
}
