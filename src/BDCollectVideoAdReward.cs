/*
 * Credits the video ad reward to the reward wallet on the first click, using the currency and
 * amount the confirmation window last requested, and hands HideView to the wallet as the callback
 * that closes that window.
 */
using UnityEngine;
using Bingo.ReferenceData;

public class BDCollectVideoAdReward : ButtonDelegate
{
    public VideoAdConfirmationWindowView viewController;
    
    bool hasBeenClicked;

    public override void OnClick()
    {
        int amount = viewController.m_lastRequestedRewardAmount;

        // The flag is only ever set to true, so later clicks on this instance do nothing.
        if (!hasBeenClicked)
        {
            BingoPop.Get().rewardWalletController.CreditToRewardWallet(
                viewController.m_lastRequestedVideoAdCurrency,
                amount, transform.position, "ad_view", "ad_view", HideView);
            hasBeenClicked = true;
        }
    }

    void HideView()
    {
        viewController.Hide(0f);
    }
}
