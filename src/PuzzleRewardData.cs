/*
 * One puzzle reward slot. It finds its reward group by name in the reward-group network source and
 * reads quantities from that group. A daily bonus is marked by an item name containing
 * "puzzle_reward"; that item's catalogue entry names a second group, whose "tokens" rewards are
 * summed.
 */
using UnityEngine;
using BingoPopGame;
using Velrilix.Library.NetworkData;

public class PuzzleRewardData
{
	public int index;
	public StageData.PuzzleReward rewardType;
	public int value;
	public string rewardGroupName;
	public int numPieces;
	public bool unlimited;
	
	public PuzzleRewardData()
	{
	}
	
	public PuzzleRewardData( StageData.PuzzleReward aRewardType, int aValue, string rewardGroup, int anIndex, int puzzleCount, bool _unlimited )
	{
		index = anIndex;
		rewardType = aRewardType;
		value = aValue;
		rewardGroupName = rewardGroup;
		numPieces = puzzleCount;
		unlimited = _unlimited;
	}
	
	public bool IsDailyBonus()
	{
		bool isDailyBonus = false;
		RewardGroup group = GetRewards();
		
		if ( group == null )
		{
			return false;
		}
		
		foreach ( Reward reward in group.Rewards )
		{
			if ( reward.ItemName.Contains( "puzzle_reward" ) )
			{
				isDailyBonus = true;
				break;
			}
		}
		
		return isDailyBonus;
	}
	
	public RewardGroup GetRewards()
	{
		// Data source 3 must be NDRewardGroups; any other result makes the as cast null, and the
		// next line then throws.
		NDRewardGroups rewardGroups = BingoPop.Get().networkDataController.GetDataSource(3) as NDRewardGroups;
		
		return rewardGroups.GetRewardGroup( rewardGroupName );
	}
	
	public int GetRewardAmount( string itemName )
	{
		RewardGroup group = GetRewards();
		if ( group == null )
		{
			return 0;
		}
		
		foreach ( Reward reward in group.Rewards )
		{
			if ( reward.ItemName == itemName )
			{
				// Only the first reward with this item name counts. GetQuantity rolls within its
				// range, so repeated calls can differ when the minimum and maximum differ.
				return reward.GetQuantity();
			}
		}
		
		return 0;
	}
	
	public int GetDailyBonusTokenQuantity()
	{
		NDRewardGroups rewardGroups = BingoPop.Get().networkDataController.GetDataSource(3) as NDRewardGroups;
		int retVal = 0;
		
		RewardGroup group = GetRewards();
		if ( group == null )
		{
			return 0;
		}
		
		//Daily bonus items are told apart from other puzzle pieces by the names of the items the group references
		foreach ( Reward reward in group.Rewards )
		{
			if ( reward.ItemName.Contains( "puzzle_reward" ) )
			{
				DailyBonusItem item = null;
				if (BingoPop.Get().ItemCatalogue() != null)
				{
					item = BingoPop.Get().ItemCatalogue().GetItem(reward.ItemName) as DailyBonusItem;
				}
				// Rewards whose item is missing from the catalogue, or is not a DailyBonusItem,
				// are skipped.
				if ( item == null )
					continue;
				
				RewardGroup dailyBonusGroup = rewardGroups.GetRewardGroup( item.rewardGroupName );
				
				if ( dailyBonusGroup == null )
				{
					// A missing linked group returns 0 for the whole call and drops tokens already
					// summed, e.g. 30 tokens from an earlier puzzle item.
					return 0;
				}
				
				foreach ( Reward bonusTokenReward in dailyBonusGroup.Rewards )
				{
					if ( bonusTokenReward.ItemName == "tokens" )
					{
						retVal += bonusTokenReward.GetQuantity();
					}
				}
			}			
		}		
		
		return retVal;
	}
}
