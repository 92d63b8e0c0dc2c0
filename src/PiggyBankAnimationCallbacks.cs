/*
 * Forwards animation steps to the redeem view, and plays the star sound along with the starburst.
 */
using UnityEngine;

public class PiggyBankAnimationCallbacks : MonoBehaviour
{
	public PiggyBankSaleableRedeemView m_redeemView;
	public GameObject starburstAnimation;

	public void TriggerStarburst()
	{
		BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnStarEarned);

		starburstAnimation.SetActive(true);
	}

	public void TriggerAnimateToWallet()
	{
		m_redeemView.AnimateRewardsToWallet();
	}

	public void OnAnimationComplete()
	{
		m_redeemView.OnAnimationComplete();
	}
}
