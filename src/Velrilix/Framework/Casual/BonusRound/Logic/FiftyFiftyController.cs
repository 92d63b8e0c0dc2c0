/*
 * Bonus round controller that plugs FiftyFiftyLogic into the base NewGame flow.
 */
using UnityEngine;

using Velrilix.Core;
using Velrilix.Framework.Casual.View;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	public class FiftyFiftyController : BonusRoundController
	{		
		public FiftyFiftyController(BonusRoundSummaryData summaryData) : base(summaryData)
		{
		}

		protected override BonusRoundLogic CreateGameLogic()
		{
			// NewGame calls this, so each game gets a fresh logic.
			return new FiftyFiftyLogic();
		}
	}
}
