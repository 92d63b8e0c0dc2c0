/*
 * Obsolete serializable record: active flag, coins per cherry, starting cherry percentage.
 */
using System;

namespace Bingo.Deprecated
{
	[Serializable]
	[Obsolete]
	public class CherryConverterData
	{
		public bool active;

		public int coinsPerCherry;

		public float startingCherryPercentage;
	}
}
