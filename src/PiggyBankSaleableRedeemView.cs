/*
 * Piggy bank reward window. Setup stores the item name and a callback to run after hiding, and
 * AnimateRewardsToWallet sends the matching reward from the window's position. OnAnimationComplete
 * hides the window, which triggers that callback.
 */
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PiggyBankSaleableRedeemView : WindowController {

	public const string WINDOW_PREFAB = "Prefabs/Sales/PiggyBankSaleableRedeemPrefab";

	public string m_itemName;

	public System.Action m_onHideComplete;

	public void Setup(string itemName, System.Action onHideComplete)
	{
		base.Setup();

		this.m_itemName = itemName;
		this.m_onHideComplete = onHideComplete;
	}

	public void OnAnimationComplete()
	{
		this.Hide(0);
	}
	
	public void AnimateRewardsToWallet()
	{	
		// Only cash and tokens animate, each with the amount 25; any other name does nothing.
		switch (m_itemName)
		{
			case "cash":
				BingoPop.Get().rewardWalletController.AnimateToRewardWallet("cash", 25, this.transform.position, false, null);
				break;
			case "tokens":
				BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", 25, this.transform.position, false, null);
				break;
		}
	}

	protected override void OnHideComplete ()
	{
		base.OnHideComplete();
		// The callback may be null.
		if (this.m_onHideComplete != null)
		{
			this.m_onHideComplete();
		}
	}
}
