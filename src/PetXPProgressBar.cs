/*
 * Progress bar for pet XP, read from the pet_xp inventory quantity. Setup works out the starting
 * level from that amount before calling the base Setup.
 */
using System;
using UnityEngine;
using Bingo.ReferenceData;

public class PetXPProgressBar : BaseXPProgressBar
{
	public override void Setup( ILevelCalculator levelCalculator, Action<int> levelUpCallback )
	{
		currentXP      = BingoPop.Get().Inventory.QuantityOfItem("pet_xp");
		newLevel       = levelCalculator.GetLevelForXP( currentXP );

		base.Setup( levelCalculator, levelUpCallback );
	}

	public void UpdateXP()
	{
		UpdateXPAmount( BingoPop.Get().Inventory.QuantityOfItem("pet_xp"), true);
	}
}
