/*
 * Scales a configured base daily club bonus by the club level.
 */
using UnityEngine;
using Velrilix.Library.Clubs;

public class BPClubsDailyBonusController : ClubsDailyBonusController {

	public BPClubsDailyBonusController()
	{
	}

	public override int CurrentBonusQuantity()
	{
		int baseScoreBonus = BingoPop.Get().gameSettings.GetInt("clubs_daily_bonus_base", 1);
		// Base 2 with a level scale of 1.6 gives RoundToInt(3.2) = 3.
		return Mathf.RoundToInt(baseScoreBonus * GetClubLevelScale());
	}

	public override string GetHardCurrencyReference()
	{
		return "tokens";
	}
}
