/*
 * Relays calls, such as the redeem animation's events, to a redeem window: it plays the star sound
 * and starburst, then forwards the wallet animation and the completion to the linked redeem view.
 */
using UnityEngine;

public class PiggyBankRedeemAnimationCallbacks : MonoBehaviour
{
	public PiggyBankLTORedeemView m_redeemView;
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
