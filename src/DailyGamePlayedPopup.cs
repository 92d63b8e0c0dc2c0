/*
 * Shows the daily games-played bonus amount. On collect it claims the bonus, animates that amount
 * of tokens from the button to the wallet only if the claim succeeds, and then closes either way.
 */
using UnityEngine;

public class DailyGamePlayedPopup : WindowController
{
	public static string prefabPath = "Prefabs/LobbyView/DailyGamePlayedPopup";

	public BPText quantityText;
	public RectTransform buttonTransform;

	public override void Setup()
	{
		base.Setup();

		int quantity = BingoPop.Get().dailyGamePlayedController.GetDailyGamePlayedBonus(BingoPop.Get());
		quantityText.SetText(quantity.ToString());
	}

	public void OnCollectButtonClicked()
	{
		bool success = BingoPop.Get().dailyGamePlayedController.CollectBonus(BingoPop.Get());
		if (success == true)
		{
			BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", BingoPop.Get().dailyGamePlayedController.GetDailyGamePlayedBonus(BingoPop.Get()), buttonTransform.position);
		}
		
		Hide(0f);
	}
	
}
