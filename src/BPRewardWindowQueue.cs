/*
 * Shows one queued reward in a collection-style RewardScreenView, scaling the quantity up when the
 * reward is scalable. The reward is granted, and the base queue is told to move on, only when the
 * window invokes its setup callback.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.Inventory;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.View;
using UnityEngine;

public class BPRewardWindowQueue : RewardWindowQueue
{
	public BPRewardWindowQueue( CasualViewController parentController, InventoryController inventoryController )
		: base( parentController, inventoryController )
	{ }

	protected override void ShowRewardWindow( RewardQueueData rewardQueueData, CasualViewController parentController, Action onAllRewardComplete )
	{
		Reward baseReward = rewardQueueData.rewardData;
		int quantity = baseReward.GetQuantity();

        if ( baseReward.IsScalable )
        {
            // The result is rounded up: a quantity of 3 with scale 1.5 gives 4.5, which becomes 5.
            quantity = Mathf.CeilToInt( quantity * rewardQueueData.scale );
        }

		RDDauberItem data = BingoPop.Get().Catalogs.GetDauberItem( baseReward.ItemName );

		string imgPath = InventoryHelper.GetInventoryItemSpritePath( baseReward.ItemName, false );
		string description = InventoryHelper.GetInventoryItemName( baseReward.ItemName, quantity );
		List< RewardScreenView.RewardItem > itemsList = new List<RewardScreenView.RewardItem>();
		itemsList.Add( new RewardScreenView.RewardItem( imgPath, quantity, description, baseReward.ItemName ) );

		List< string > hiddenRewardNames = new List<string>();

		foreach ( TierRewardData hiddenReward in rewardQueueData.hiddenRewards )
		{
			hiddenRewardNames.Add( hiddenReward.tierName );
		}

		RewardScreenView rewardWindow = RewardScreenView.InstantiateWindowView( itemsList, RewardScreenView.ScreenType.Collection );
		// Granting runs inside the window's callback rather than before Show, so nothing is
		// granted until the window calls back. OnRewardShown then passes onAllRewardComplete to
		// the base queue.
		rewardWindow.Setup( () => {
			GrantRewards( rewardQueueData );
			OnRewardShown( onAllRewardComplete );
		});
		rewardWindow.Show();
	}
}
