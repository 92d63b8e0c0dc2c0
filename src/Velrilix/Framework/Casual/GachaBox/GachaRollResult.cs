using System.Collections.Generic;

namespace Velrilix.Framework.Casual.GachaBox
{
	public class GachaRollResult
	{
		/// <summary>
		/// True when rewards came from the alternate group instead of original.
		/// </summary>
		public bool isDuplicate;

		//Converted rewards to avoid earlier in-game duplicated items 
		public List<Reward> rewards;

		//Originally rolled items
		public List<Reward> original;
	}
}
