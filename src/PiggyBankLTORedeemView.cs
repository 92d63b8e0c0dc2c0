/*
 * Window shown when a piggy bank offer is redeemed. Setup stores the offer and an optional
 * callback. Calls from PiggyBankRedeemAnimationCallbacks send 25 cash or token icons flying to the
 * wallet, then award the banked items and hide the window at once. The callback runs after hiding
 * completes.
 */
using System;
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual;

public class PiggyBankLTORedeemView : WindowController
{
	//Template Locations
	public static string WindowPrefab = "Prefabs/LobbyView/LTOPrefabs/PiggyBankLTORedeemViewPrefab";

	public RDDynamicLimitedOffer m_offer;

	/// <summary>
	/// Optional; it may be null and is invoked only if set.
	/// </summary>
	public Action m_onHideComplete;
	
	public void Setup(RDDynamicLimitedOffer offer, Action onHideComplete = null)
	{
		base.Setup();
		m_offer = offer;
		m_onHideComplete = onHideComplete;
	}

	public void OnAnimationComplete()
	{
		Bingo.Deprecated.PiggyBankDynamicLimitedOfferData.FromOffer(m_offer).AwardBankedItems();
		Hide(0);
	}

	public void AnimateRewardsToWallet()
	{
		Reward redeemReward = Bingo.Deprecated.PiggyBankDynamicLimitedOfferData.FromOffer(m_offer).BaseReward();
		if (redeemReward != null)
		{
			string itemName = redeemReward.ItemName;
			// Only cash and tokens animate; any other item gets no animation, although
			// OnAnimationComplete still awards the banked items.
			if (itemName == "cash")
			{
				BingoPop.Get().rewardWalletController.AnimateToRewardWallet("cash", 25, transform.position, false);
			}
			else if (itemName == "tokens")
			{
				BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", 25, transform.position, false);
			}
		}
	}

	protected override void OnHideComplete()
	{
		base.OnHideComplete();

		if (m_onHideComplete != null)
		{
			m_onHideComplete();
		}
	}
}
