/*
 * Bonus round controller whose factory gives NewGame a PrizeWheelLogic, so rounds draw a weighted
 * prize.
 */
using Velrilix.Core;
using Velrilix.Framework.Casual.BonusRound.Logic;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	// logic controller for the "prize wheel"

	public class PrizeWheelController : BonusRoundController
	{		
		public PrizeWheelController(BonusRoundSummaryData summaryData) : base(summaryData)
		{
		}

		protected override BonusRoundLogic CreateGameLogic()
		{
			// A new instance is created on every NewGame call.
			return new PrizeWheelLogic();
		}
	}
}
