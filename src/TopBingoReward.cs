/*
 * Holds the coin and cherry payouts for a top-bingo placement. It builds at most one "cash" reward
 * and one "tokens" reward from them, each fixed to a single reward.
 */
using System.Collections.Generic;

public struct TopBingoReward
{
	public string label;
	public int coinBaseReward;
	public int coinCostPerCardMultiplierReward;
	public int cherryBaseReward;
	public int cherryCostPerCardMultiplierReward;
	public GameRewardData.eRewardType medalRewardType;
	
	public TopBingoReward(string aLabel, GameRewardData.eRewardType medalReward)
	{
		label = aLabel;
		coinBaseReward = 0;
		coinCostPerCardMultiplierReward = 0;
		cherryBaseReward = 0;
		cherryCostPerCardMultiplierReward = 0;
		medalRewardType = medalReward;
	}
	
	public List<Reward> GetRewards(int cherryInvestment)
	{
		List<Reward> result = new List<Reward>();
		
		// When both coin fields are zero, no cash entry is added, so the list can come back empty.
		if (coinBaseReward > 0 || coinCostPerCardMultiplierReward > 0)
		{
			Reward reward = new Reward("cash");
			reward.SetNumRewards(1);
			
			// A positive base amount takes priority over the multiplier. Otherwise the quantity is
			// cherryInvestment times the multiplier, e.g. 50 × 3 = 150 cash.
			if (coinBaseReward > 0)
			{
				reward.SetQuantity(coinBaseReward);
			}
			else
			{
				reward.SetQuantity(cherryInvestment * coinCostPerCardMultiplierReward);
			}
			
			result.Add(reward);
		}
		
		if (cherryBaseReward > 0 || cherryCostPerCardMultiplierReward > 0)
		{
			Reward reward = new Reward("tokens");
			reward.SetNumRewards(1);
			
			if (cherryBaseReward > 0)
			{
				reward.SetQuantity(cherryBaseReward);
			}
			else
			{
				reward.SetQuantity(cherryInvestment * cherryCostPerCardMultiplierReward);
			}
			
			result.Add(reward);
		}
		
		return result;
	}
}
