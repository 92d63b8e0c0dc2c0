/*
 * Rate-us prompt that logs the player's choice and forwards it to UniRate by message. Closing the
 * window counts as declining.
 */
using UnityEngine;

public class RateUsView : WindowController {		
	
	public static string prefabPath = "Prefabs/LobbyView/RateUsView";
	
	public override void Hide(float delay = 0) 
	{
		BingoPop.Get().analytics.SendLegacyLog("rate_us", "rating_prompt_closed");
		UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
		base.Hide(delay);
	}
	
	public void OnRateUsButtonClicked() 
	{

		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			OfflineWarningHelper.ShowInternetRequiredMessage( "BP#You need an internet connection\nto access this feature!", true );
			return;
		}

		
		// open the store.
		BingoPop.Get().analytics.SendLegacyLog("rate_us", "user_wants_to_rate");
		UniRate.Instance.SendMessage("UniRateUserWantToRate");
		// Calls base.Hide directly, so the decline message in the override is not sent after the
		// player chose to rate.
		base.Hide();
	}
}
